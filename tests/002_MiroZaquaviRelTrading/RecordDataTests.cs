using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using Xunit;

namespace Tests.MiroZaquaviRelTrading
{
    public class RecordDataTests
    {
        [Fact]
        public void ASealedWrapperGivesTheContentOfItsRecord()
        {
            var quote = new QuoteData("ABC") { BidPrice = 1.5, AskSize = 7 };

            IRecordDataContent content = RecordData.GetContent(quote);

            Assert.Equal("ABC", content["id"]);
            Assert.Equal(1.5, content["bid.price"]);
            Assert.Equal(7, content["ask.size"]);
            content["low"] = 0.5;
            Assert.Equal(0.5, quote.Low);
        }

        [Fact]
        public void APluginRecordGivesItsOwnFields()
        {
            var order = new PluginMetaInfoTests.SampleOrderData { Note = "n", TotalQuantity = 3 };

            IRecordDataContent content = RecordData.GetContent(order);

            Assert.Equal("n", content["note"]);
            Assert.Equal(3, content["quantity"]);
            Assert.Equal("note", content.GetFieldIdByPropertyName("Note"));
        }
    }
}
