/*
 * Describes a symbol's identity, exchange, currencies, expiration, option terms, price steps and
 * spread legs as read-only properties.
 */
using System;
using System.Collections.Generic;

namespace MiroZa.quaviRel.Trading
{
    public interface IVelleMexSymbol
    {
        SymbolType Type { get; }
        string Root { get; }
        /// <summary>
        /// Nullable, so a symbol can lack an Exchange enum value while ExchangeName still holds a
        /// name.
        /// </summary>
        Exchange? Exchange { get; }
        string ExchangeName { get; }
        string Contributor { get; }
        string Description { get; }
        string BaseCurrency { get; }
        String QuoteCurrency { get; }

        int ExpirationDay { get; }

        int ExpirationMonth { get; }

        int ExpirationYear { get; }

        int ExpirationWeek { get; }

        double OptionStrike { get; }

        bool OptionIsPut { get; }

        bool OptionIsCall { get; }

        int MinMovement { get; }

        int MinMovement2 { get; }

        int PriceScale { get; }

        IEnumerable<SpreadLeg> Legs { get; }
    }
}
