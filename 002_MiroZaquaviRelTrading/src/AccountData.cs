/*
 * Account record made of an id, a balance, a currency and a hedging flag. Each property carries a
 * field attribute that supplies its field id, and the class is tagged with the account topic.
 */
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading
{
    [Topic(TopicType.Account)]
    public class AccountData : RecordData
    {
        public AccountData(string id)
        {
            this.Id = id;
            // Hedging starts off and stays off until the plugin sets it.
            this.AllowHedging = false;
        }

        [AccountBalance]
        public double Balance { get; set; }

        [AccountCurrency]
        public Currency? Currency { get; set; }

        [AccountAllowHedging]
        public bool AllowHedging { get; set; }
    }
}
