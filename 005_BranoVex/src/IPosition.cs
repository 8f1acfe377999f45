using System;

namespace BranoVex
{
    public interface IPosition
    {
        event EventHandler<PositionChangedEventArgs> PositionChanged;
        string Id { get; }
        string Account { get; }
        double AveragePrice { get; }
        double Commission { get; } // from account currency
        double GrossPL { get; } // from account currency
        int? GrossPLTicks { get; }
        int Quantity { get; }
        double RealizedProfitLoss { get; }
        double RolloverInterest { get; } // from account currency
        string Symbol { get; }
        double UsedMargin { get; } // from account currency

        /// <summary>
        /// If position was closed partially then DisplayedId would be position[Order]Id, 
        /// e.g. #12345 order Id is 12345.1 and position Id is 12345.2:
        /// first event is 12345.1 "46/74 lots closed with sell order(45.3 at 1.3/12.29%, 46.8 at 1.2/6.1%, 46.2 at 1.2/6.21%)", 
        /// second event is 12345.2 "340/674 lots closed(114.3 at 1.3/33.08%, 113.0 at 1.3/32.73%, 112.7 at 1.3/32.65%)"".
        /// This property returns identifier of the closed position
        /// </summary>
        string DisplayedId { get; }
    }

    internal interface IPositionInternal : IPosition
    {
        void Update();
    }

    public enum InstrumentType
    {
        Forex,
        Indices,
        Commodities,
        Treasuries,
        Bullion,
        Shares,
        Cryptocurrency,
        CFD,
        Unknown
    }
}
