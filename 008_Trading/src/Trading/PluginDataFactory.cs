/*
 * Creates order, position, account and connection-settings objects whose concrete runtime types
 * are supplied after construction through the Set...Type methods, and makes copies of existing
 * objects. Each Clone method first builds an empty target, either through the matching Create
 * method or through a constructor seeded with the source's key values, and then passes source and
 * target to a Module1 copy routine. The relevant Set method has to run before its Create or Clone
 * method, because CreateInstance is given the stored type.
 */
using MiroZa.quaviRel.Trading;
using System;

namespace Trading {
    sealed class PluginDataFactory : IPluginDataFactory {
        private TopicCollection m_topics;
        private Type m_connectionSettingsType;
        private Type m_orderDataType;
        private Type m_positionDataType;
        private Type m_accountDataType;

        public PluginDataFactory(TopicCollection topics) {
            m_topics = topics;
        }
        public void SetConnectionSettingsType(Type value) {
            m_connectionSettingsType = value;
        }
        public void SetOrderDataType(Type value) {
            m_orderDataType = value;
        }
        public void SetPositionDataType(Type value) {
            m_positionDataType = value;
        }
        public void SetAccountDataType(Type value) {
            m_accountDataType = value;
        }

        public Type OrderDataType {
            get {
                return m_orderDataType;
            }
        }

        /// <summary>
        /// Uses the configured type's parameterless constructor; the cast fails if that type does
        /// not derive from ConnectionSettings.
        /// </summary>
        public ConnectionSettings CreateConnectionSettingsInstance() {
            return (ConnectionSettings)Activator.CreateInstance(m_connectionSettingsType);
        }
        public OrderData CreateOrderDataInstance() {
            // The configured type needs a constructor that takes two strings. Both are passed as
            // empty strings, so a clone gets its values only from the copy step that follows.
            return (OrderData)Activator.CreateInstance(m_orderDataType, new object[] { string.Empty, string.Empty });
        }
        public OrderData CloneOrderData(OrderData value) {
            OrderData result = CreateOrderDataInstance();
            Module1.CopyOrderData(value, result);

            return result;
        }
        public PositionData CreatePositionDataInstance() {
            return (PositionData)Activator.CreateInstance(m_positionDataType, new object[] { string.Empty, string.Empty });
        }
        public PositionData ClonePositionData(PositionData value) {
            PositionData result = CreatePositionDataInstance();
            Module1.CopyPositionData(value, result);

            return result;
        }
        public AccountData CreateAccountDataInstance() {
            // Account types are built through a constructor that takes one string, which is also
            // passed empty.
            return (AccountData)Activator.CreateInstance(m_accountDataType, new object[] { string.Empty });
        }
        public AccountData CloneAccountData(AccountData value) {
            AccountData result = CreateAccountDataInstance();
            Module1.CopyAccountData(value, result);

            return result;
        }
        public ConnectionStateData CloneConnectionStateData(ConnectionStateData value) {
            // This type is fixed rather than configured, and its constructor requires the state,
            // so the source's state seeds the new object before the remaining fields are copied.
            ConnectionStateData result = new ConnectionStateData(value.State);
            Module1.CopyConnectionStateData(value, result);

            return result;
        }
        public ExecutionData CloneExecutionData(ExecutionData value) {
            // Id and Symbol are constructor arguments here, so they are taken from the source
            // before the remaining fields are copied.
            ExecutionData result = new ExecutionData(value.Id, value.Symbol);
            Module1.CopyExecutionData(value, result);

            return result;
        }
    }
}
