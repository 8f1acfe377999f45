/*
 * Carries the description of one plug-in as plain public fields: flags, identity and path strings,
 * and arrays of symbol types, topics, order inputs, actions, custom fields and dependencies.
 */
namespace ManagedPluginHost
{
    public struct PluginInfo
    {
        public bool permanentOrderId;
        public bool supportMms;
        public bool supportMultilegOrders;
        public bool dataStreamingSupported;
        public string id;
        public string name;
        public string path;
        public string entitlementBit;
        public string defaultConnectionString;
        public string version;
        public int[] supportedSymbolTypes;
        public int[] supportedMultilegOrderActions;
        public Topic[] topics;
        public string[] orderDefaultsFields;
        public string[] orderInputs;
        public string[] multilegOrderInputs;
        public string[] actions;
        public TradeField[] customFields;
        public Dependency[] dependencies;

        public override string ToString()
        {
            // Only seven of the fields are printed, one per labelled line, with the path and
            // connection string in quotes and a blank line after each group.
            return string.Format("Id: {0}\nName: {1}\nPath: \"{2}\"\nDefaultConnectionString: \"{3}\"\n\n" +
                "SupportMms: {4}\nPermanentOrderId: {5}\nSupportMultilegOrders: {6}\n\n", 
                id, name, path, defaultConnectionString, supportMms, permanentOrderId, supportMultilegOrders);
        }
        
    }
}
