/*
 * Checks how PluginMetaInfo reads a plug-in's attributes from the types that a
 * TypeListMetaInformationProvider hands it. The nested types are fixtures. SamplePlugin is a
 * do-nothing plug-in marked with Plugin, SecondPlugin derives from it, and UnmarkedPlugin lacks
 * the attribute. The two OrderData types name their ticket inputs through OrderInputs, and one of
 * them names an input with no matching field. The first test checks the topics, fields, inputs and
 * flag built from a valid set, and the others expect AddInLoaderException from each bad set.
 */
using System;
using System.Linq;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using Xunit;

namespace Tests.MiroZaquaviRelTrading
{
    public class PluginMetaInfoTests
    {
        /// <summary>
        /// DataStreamingSupported is set to false so that the first test can see
        /// GetDataStreamingSupported read the value from this attribute.
        /// </summary>
        [Plugin(DataStreamingSupported = false)]
        public class SamplePlugin : IPlugin
        {
            public void OnHostAttach(IPluginHost Host) { }
            public void OnHostDetach() { }
            public void Connect(ConnectionSettings Settings) { }
            public void Disconnect() { }
            public IConnectionSettingsPage CreateConnectionSettingsPage() { return null; }
            public ISymbolLookupPage CreateSymbolLookupPage() { return null; }
            public void UpdateControls(IOrderTicket orderTicket) { }
            public void PlaceOrder(OrderData order, IMethodRequest request) { }
            public void ReplaceOrder(OrderData order, IMethodRequest request) { }
            public void CancelOrder(string orderId, IMethodRequest request) { }
            public OrderTypeDeclaration[] GetSupportedOrderTypes() { return new OrderTypeDeclaration[0]; }
            public string MapSymbolFrom(IInputSymbol Symbol) { return null; }
        }

        /// <summary>
        /// Puts a second IPlugin type into a list that already holds SamplePlugin, through
        /// inheritance alone.
        /// </summary>
        public class SecondPlugin : SamplePlugin { }

        public class UnmarkedPlugin : IPlugin
        {
            public void OnHostAttach(IPluginHost Host) { }
            public void OnHostDetach() { }
            public void Connect(ConnectionSettings Settings) { }
            public void Disconnect() { }
            public IConnectionSettingsPage CreateConnectionSettingsPage() { return null; }
            public ISymbolLookupPage CreateSymbolLookupPage() { return null; }
            public void UpdateControls(IOrderTicket orderTicket) { }
            public void PlaceOrder(OrderData order, IMethodRequest request) { }
            public void ReplaceOrder(OrderData order, IMethodRequest request) { }
            public void CancelOrder(string orderId, IMethodRequest request) { }
            public OrderTypeDeclaration[] GetSupportedOrderTypes() { return null; }
            public string MapSymbolFrom(IInputSymbol Symbol) { return null; }
        }

        /// <summary>
        /// Only Note is declared here, so the quantity input must match a field that comes from the
        /// OrderData base type.
        /// </summary>
        [OrderInputs("quantity", "note")]
        public class SampleOrderData : OrderData
        {
            public SampleOrderData() : base("1", "ABC") { }

            /// <summary>
            /// Declares the field id note, which the first test finds among the order fields and
            /// RecordDataTests maps back from the property name.
            /// </summary>
            [CustomField("note", "Note")]
            public string Note { get; set; }
        }

        /// <summary>
        /// The input "missing" matches no field id, so GetOrderInputs has nothing to bind it to.
        /// </summary>
        [OrderInputs("quantity", "missing")]
        public class BadOrderData : OrderData
        {
            public BadOrderData() : base("1", "ABC") { }
        }

        [Fact]
        public void TopicsFieldsAndOrderInputsComeFromTheAttributes()
        {
            var provider = new TypeListMetaInformationProvider(typeof(SamplePlugin), typeof(SampleOrderData));

            var topics = PluginMetaInfo.GetPluginTopics(provider);

            // One topic is expected for each TopicType value, including those for which the type
            // list supplies no type.
            Assert.Equal(Enum.GetValues(typeof(TopicType)).Length, topics.Count);
            var order = topics[TopicType.Order];
            Assert.Equal(typeof(SampleOrderData), order.ObjectType);
            var ids = order.Fields.Select(f => f.Attribute.Id).ToArray();
            Assert.Contains("note", ids);
            Assert.Contains("quantity", ids);
            Assert.Contains("symbol", ids);
            // The list holds no account type, so the Account topic is expected to fall back to
            // AccountData.
            Assert.Equal(typeof(AccountData), topics[TopicType.Account].ObjectType);
            // Six leading inputs come first, then the attribute's two in its order, and quantity
            // appears only once, in the attribute's place.
            Assert.Equal(new[] { "symbol", "type", "account", "action", "limit-price", "stop-price", "quantity", "note" },
                PluginMetaInfo.GetOrderInputs(provider, order).ToArray());
            Assert.False(PluginMetaInfo.GetDataStreamingSupported(provider));
            // CreatePlugin goes through GetPluginType, so it builds the single IPlugin type in the
            // list.
            Assert.IsType<SamplePlugin>(provider.CreatePlugin());
        }

        [Fact]
        public void ASecondPluginTypeIsRefused()
        {
            var provider = new TypeListMetaInformationProvider(typeof(SamplePlugin), typeof(SecondPlugin));

            Assert.Throws<AddInLoaderException>(() => PluginMetaInfo.GetPluginType(provider));
        }

        [Fact]
        public void APluginWithoutItsAttributeIsRefused()
        {
            var provider = new TypeListMetaInformationProvider(typeof(UnmarkedPlugin));

            Assert.Throws<AddInLoaderException>(() => PluginMetaInfo.GetPluginAttributes(provider));
        }

        [Fact]
        public void AnOrderInputThatNamesNoFieldIsRefused()
        {
            // Building the topics succeeds despite the bad input, and the error only comes when
            // the inputs are resolved against the fields.
            var provider = new TypeListMetaInformationProvider(typeof(SamplePlugin), typeof(BadOrderData));
            var order = PluginMetaInfo.GetPluginTopics(provider)[TopicType.Order];

            Assert.Throws<AddInLoaderException>(() => PluginMetaInfo.GetOrderInputs(provider, order));
        }
    }
}
