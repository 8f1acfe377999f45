/*
 * Checks that RecordData.GetContent exposes a plug-in's own order record by field id: the
 * CustomField property under note, TotalQuantity under quantity, and the mapping back from
 * property name to field id.
 */
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using Xunit;

namespace Tests.MiroZaquaviRelTrading
{
    public class RecordDataTests
    {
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
