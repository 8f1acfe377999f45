/*
 * String constants naming the extra account fields for total value, cash value and option and
 * stock buying power, so each key is spelled once.
 */
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;

namespace Norbefen.ESignal.Plugin.Extensions
{
    internal struct AdditionalAccountFields
    {
        public const string Account_Value_Total = "Account_Value_Total";
        public const string Account_Value_Cash = "Account_Value_Cash";
        public const string BuyingPower_Option = "BuyingPower_Option";
        public const string BuyingPower_Stock = "BuyingPower_Stock";

    }
}
