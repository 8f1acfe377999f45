/*
 * Test-side building blocks for the trading API: an in-process meta-information provider
 * describing TestPlugin and its data types, plus fluent extensions for filling, checking, cloning
 * and adjusting record, order and symbol data. The provider answers attribute queries for
 * TestPlugin from its own settable properties and hands every other query to PluginMetaInfo. The
 * order clone goes through the live connection's data factory, so it needs
 * BaseTestAction.Connection with a loaded plug-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Attributes;
using TradingAPITestRunner.Tests;

namespace TradingAPITestRunner
{
    public static class ListExtensions
    {
        /// <summary>
        /// Wraps one attribute in a one-element sequence. The cast throws InvalidCastException when
        /// the attribute is not a T.
        /// </summary>
        public static IEnumerable<T> ConvertToList<T>(this Attribute This) where T : Attribute { return new T[] { (T)This }; }
    }

    #region Trading API Implementation (In-House meta-information provider)

    public class TestOrderData : OrderData
    {
        public TestOrderData(string Id, string Symbol) : base(Id, Symbol) { }
    }

    public class TestAccountData : AccountData
    {
        public TestAccountData(string Id) : base(Id) { }
    }

    public class TestConnectionSettings : ConnectionSettings { }

    public class MetaInformationProvider : IPluginMetaInformationProvider
    {
        public MetaInformationProvider() : base()
        {
            PluginType = typeof(TestPlugin);
            OrderDataType = typeof(TestOrderData);
            AccountDataType = typeof(TestAccountData);
            ConnectionSettingsType = typeof(TestConnectionSettings);

            PluginAttribute = new PluginAttribute { AreOrderIDsPermanent = false };

            // Every SymbolType value is declared supported, while no multileg order action is.
            SupportedSymbolTypes = Enum.GetValues(typeof(SymbolType)).Cast<SymbolType>().ToArray();
            SupportedMultilegOrderActions = new OrderAction[] { };
        }

        public string AssemblyPath { get { return "FakePlugin.dll"; } }

        public string Id { get { return "FAKE"; } }

        public string Name { get { return "Fake Plug-in"; } }

        /// <summary>
        /// The member is matched against typeof(TestPlugin) itself, not PluginType. The three
        /// plug-in-level attributes are rebuilt per call from the current property values, so
        /// changing SupportedSymbolTypes or PluginAttribute after construction changes later
        /// answers. Any other member or attribute type goes to PluginMetaInfo.GetAttributesImpl.
        /// </summary>
        public virtual IEnumerable<T> GetAttributes<T>(System.Reflection.MemberInfo Member) where T : Attribute
        {
            Type t = typeof(T);

            if (Member == typeof(TestPlugin))
            {
                if (t == typeof(PluginAttribute))
                    return PluginAttribute.ConvertToList<T>();

                if (t == typeof(SupportedSymbolTypesAttribute))
                    return new SupportedSymbolTypesAttribute(SupportedSymbolTypes.ToArray()).ConvertToList<T>();

                if (t == typeof(SupportedMultilegOrderActionsAttribute))
                    return new SupportedMultilegOrderActionsAttribute(SupportedMultilegOrderActions.ToArray()).ConvertToList<T>();
            }

            return PluginMetaInfo.GetAttributesImpl<T>(Member);
        }

        public virtual IEnumerable<TopicField> GetDataObjectFields(Type Type) { return PluginMetaInfo.GetDataObjectFieldsImpl(this, Type); }

        /// <summary>
        /// A PluginCreator, when set, wins. Otherwise the type is instantiated by reflection
        /// through a public parameterless constructor, and Assembly.CreateInstance yields null if
        /// the name is not found in that assembly.
        /// </summary>
        public IPlugin CreatePlugin()
        {
            if (PluginCreator != null)
                return PluginCreator(this);

            Type type = PluginMetaInfo.GetPluginType(this);
            return (IPlugin)type.Assembly.CreateInstance(type.FullName);
        }

        public IEnumerable<SymbolType> SupportedSymbolTypes { get; set; }

        public IEnumerable<OrderAction> SupportedMultilegOrderActions { get; set; }

        public IEnumerable<Type> Types
        {
            get
            {
                // A new list on every call, in the order plug-in, order data, account data,
                // connection settings.
                return new List<Type> { PluginType, OrderDataType, AccountDataType, ConnectionSettingsType };
            }
        }

        public Type PluginType { get; set; }

        public Type OrderDataType { get; set; }

        public Type AccountDataType { get; set; }

        public Type ConnectionSettingsType { get; set; }

        public PluginAttribute PluginAttribute { get; set; }

        public Func<IPluginMetaInformationProvider, IPlugin> PluginCreator { get; set; }
    }
    #endregion

    #region ApplicationSideRecordData & RecordData extensions
    public static class ApplicationSideRecordDataExtensions
    {
        /// <summary>
        /// Returns the same record so calls chain, as in data.Set("symbol", s).Set("type", t).
        /// </summary>
        public static Trading.ApplicationSideRecordData Set(this Trading.ApplicationSideRecordData This, string Field, object Value)
        {
            This[Field] = Value;
            return This;
        }

        /// <summary>
        /// Compares through IsEqual, so the stored value must have the exact runtime type of Value:
        /// an int 1 stored where a double 1.0 is expected fails. A missing field becomes a
        /// ConditionFailedException like any other mismatch.
        /// </summary>
        public static Trading.ApplicationSideRecordData Test(this Trading.ApplicationSideRecordData This, string Field, object Value)
        {
            try
            {
                // if Field is missing - KeyNotFoundException is thrown
                BaseTestAction.IsEqual(This[Field], Value, Field);
            }
            catch(KeyNotFoundException) 
            {
                throw new ConditionFailedException(string.Format("Field '{0}' value is missing from the record. Expected value '{1}'.", Field, Value));
            }
            return This;
        }
    }

    public static class RecordDataExtensions
    {
        /// <summary>
        /// Generic so that chaining keeps the caller's static type. The value is written into the
        /// content object that RecordData.GetContent returns.
        /// </summary>
        public static T Set<T>(this T This, string Field, object Value) where T : IRecordData
        {
            RecordData.GetContent(This)[Field] = Value;
            return This;
        }
    }

    #endregion

    public static class OrderDataExtensions
    {
        /// <summary>
        /// Both guards throw InvalidOperationException before the copy is delegated to the host's
        /// data factory.
        /// </summary>
        public static OrderData Clone(this OrderData This)
        {
            if (BaseTestAction.Connection == null)
                throw new InvalidOperationException("Connection must be initialized.");

            if (BaseTestAction.Connection.Plugin == null)
                throw new InvalidOperationException("Plugin must be loaded.");

            return BaseTestAction.Connection.Host.DataFactory.CloneOrderData(This);
        }
    }

    public static class SymbolDataExtensions
    {
        public static SymbolData SetMinMovement(this SymbolData This, int Value)
        {
            This.MinMovement = Value;
            return This;
        }

        public static SymbolData SetPriceScale(this SymbolData This, int Value)
        {
            This.PriceScale = Value;
            return This;
        }

        public static SymbolData SetMinMovement2(this SymbolData This, int Value)
        {
            This.MinMovement2 = Value;
            return This;
        }
    }
}
