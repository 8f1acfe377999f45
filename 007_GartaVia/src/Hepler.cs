using GF.Api.Contracts;
using GF.Api.Values.Contracts;
using MiroZa.quaviRel.Trading;

namespace GartaVia
{
    static class Hepler
    {
        /// <summary>
        /// The SDK's symbol type of a broker contract; the broker's options are options on futures.
        /// </summary>
        public static SymbolType eSignalSymbolType(IContract contract)
        {
            switch (contract.Kind)
            {
                case ContractKind.Future: return SymbolType.Future;
                case ContractKind.Option: return SymbolType.FutureOption;
                case ContractKind.FutureCompound: return SymbolType.Spread;
                case ContractKind.Forex: return SymbolType.Forex;
                case ContractKind.Equity: return SymbolType.Stock;
                case ContractKind.Index: return SymbolType.Index;
                default: return SymbolType.Other;
            }
        }
    }
}
