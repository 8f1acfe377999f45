/*
 * Creates and copies managed trading data objects whose concrete types are chosen at run time. The
 * Set...Type methods record which type to build for connection settings, orders, positions and
 * accounts. The Create methods instantiate that type by reflection, so each setter must run before
 * its Create or Clone method. Each Clone method builds a new target and lets the matching accessor
 * copy the source into it.
 */
namespace Trading {
   using MiroZa.quaviRel.Trading;
   using System;

   public sealed class PluginDataFactory : IPluginDataFactory {
      public PluginDataFactory(TopicCollection topics) {
         m_topics = topics;
      }

      /// <summary>
      /// The type is stored without checks; a type that is not a ConnectionSettings only shows up
      /// when CreateConnectionSettingsInstance casts the new object.
      /// </summary>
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
         get { return m_orderDataType; }
      }

      public ConnectionSettings CreateConnectionSettingsInstance() {
         // Needs a public parameterless constructor on the type. If no type has been set,
         // Activator.CreateInstance throws ArgumentNullException.
         return (ConnectionSettings)Activator.CreateInstance(m_connectionSettingsType);
      }
      public OrderData CreateOrderDataInstance() {
         // The order type needs a constructor that takes two strings; both are passed as empty
         // strings.
         return (OrderData)Activator.CreateInstance(m_orderDataType, new object[] {string.Empty, string.Empty});
      }
      public OrderData CloneOrderData(OrderData value) {
         OrderData result = CreateOrderDataInstance();
         OrderDataAccessor.Clone(value, result);
         return result;
      }
      public PositionData CreatePositionDataInstance() {
         // Position types need the same two-string constructor as order types, also called with
         // empty strings.
         return (PositionData)Activator.CreateInstance(m_positionDataType, new object[] {string.Empty, string.Empty});
      }
      public PositionData ClonePositionData(PositionData value) {
         PositionData result = CreatePositionDataInstance();
         PositionDataAccessor.Clone(value, result);
         return result;
      }
      public AccountData CreateAccountDataInstance() {
         // Account types take a single string constructor argument, passed as an empty string.
         return (AccountData)Activator.CreateInstance(m_accountDataType, new object[] {string.Empty});
      }
      public AccountData CloneAccountData(AccountData value) {
         AccountData result = CreateAccountDataInstance();
         AccountDataAccessor.Clone(value, result);
         return result;
      }
      public ConnectionStateData CloneConnectionStateData(ConnectionStateData value) {
         // Connection state and execution data have fixed types, so they are constructed directly
         // from the source's key values before the accessor copies into them.
         ConnectionStateData result = new ConnectionStateData(value.State);
         ConnectionStateDataAccessor.Clone(value, result);
         return result;
      }
      public ExecutionData CloneExecutionData(ExecutionData value) {
         ExecutionData result = new ExecutionData(value.Id, value.Symbol);
         ExecutionDataAccessor.Clone(value, result);
         return result;
      }

      TopicCollection m_topics;
      Type m_connectionSettingsType;
      Type m_orderDataType;
      Type m_positionDataType;
      Type m_accountDataType;
   }
}
