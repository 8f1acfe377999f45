/*
 * Converts one parsed position into the host platform's position record, deriving an average price
 * from the cost basis and quantity.
 */
using System;
using MiroZa.quaviRel.Trading;
using Norbefen.ESignal.Plugin.Models;

namespace Norbefen.ESignal.Plugin.Extensions
{
    public sealed class PluginPositionData : PositionData
    {
        public PluginPositionData(string Id, string Symbol) : base(Id, Symbol)
        { }

        public static PluginPositionData getDataAsPluginData(NorbefenPosition norbefenPosition)
        {
            PluginPositionData pluginPositionData = new PluginPositionData(System.Convert.ToString(norbefenPosition.Id), norbefenPosition.Symbol);
            
            pluginPositionData.Account = System.Convert.ToString(norbefenPosition.AccountNumber);
            // Cost basis per share, rounded to three places: 1000 over 3 shares gives 333.333. A
            // zero quantity yields infinity or NaN rather than throwing.
            pluginPositionData.AveragePrice = Math.Round(norbefenPosition.CostBasis / norbefenPosition.Quantity,3);
            pluginPositionData.Quantity = (int)(norbefenPosition.Quantity);
            // Realized profit is always reported as zero.
            pluginPositionData.RealizedProfitLoss = 0.00;

            return pluginPositionData;
        }
    }
}
