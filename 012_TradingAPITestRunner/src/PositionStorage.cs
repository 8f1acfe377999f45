/*
 * Keeps the latest position for each id reported by the connection's plugin, and drops them all
 * whenever the connection leaves the Connected state. The constructor subscribes to the
 * position-data and connection-state events. Each incoming record is converted and stored under
 * its id, and the indexer looks positions up by that id.
 */
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;
using ManagedPluginHost;
using ApplicationSideRecordData = Trading.ApplicationSideRecordData;

namespace TradingAPITestRunner
{
    class PositionStorage
    {
        private readonly Connection connection;
        private readonly IDictionary<string, PositionData> positions = new Dictionary<string, PositionData>();

        internal PositionStorage(Connection connection)
        {
            this.connection = connection;

            connection.Plugin.OnPositionDataEventHandler += OnData;
            connection.Plugin.OnConnectionStateEventHandler += OnConnectionStateChanged;
        }

        private static PositionData ToPositionData(ApplicationSideRecordData record)
        {
            string id = record.Id;
            string symbol = record["symbol"].ToString();
            return new PositionData(id, symbol)
            {
                Quantity = (int)record["quantity"]
            };
        }

        private void OnData(ApplicationSideRecordData record)
        {
            PositionData positionData = ToPositionData(record);

            // A later record with the same id replaces the earlier one.
            positions[positionData.Id] = positionData;
        }

        private void OnConnectionStateChanged(ConnectionState state)
        {
            // Every state other than Connected clears the store, not just a full disconnect.
            if (state != ConnectionState.Connected)
            {
                positions.Clear();
            }
        }

        public PositionData this[string value]
        {
            // An unknown id throws KeyNotFoundException, which also happens for any id looked up
            // after the store was cleared.
            get { return positions[value]; }
        }

    }
}
