using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
    public class PluginMetaInfo
    {
        /// <summary>
        /// Property discovery options.
        /// </summary>
        private const BindingFlags DataObjectPropertyDiscoveryBindingFlags =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty;


        #region Common add-in level metadata.
        /// <summary>
        /// An error message when trades plugin is absent.
        /// </summary>
        private static void ThrowNoPluginImplementationException()
        {
            throw new AddInLoaderException(string.Format(
                "Type that implements {0} must be known at this point.",
                typeof(IPlugin).FullName));
        }

        /// <summary>
        /// Returns a type that implements IPlugin.
        /// </summary>
        public static Type GetPluginType(IPluginMetaInformationProvider provider)
        {
            var InstanceClassType = ZeroOrOneDescendantTypes<IPlugin>(provider);
            CheckIfTypeCanBeInstantiated(InstanceClassType, "add-in implementation");
            return InstanceClassType;
        }

        /// <summary>
        /// Returns attributes of a class that implements IPlugin.
        /// </summary>
        public static Dictionary<string, object> GetPluginAttributes(IPluginMetaInformationProvider provider)
        {
            // Obtain the type of plugin object.
            var Type = GetPluginType(provider);

            if (Type == null)
            {
                ThrowNoPluginImplementationException();
            }

            // The class must be marked with the attribute.
            var PluginEntryAttr = GetAttribute<PluginAttribute>(provider, Type);

            if (PluginEntryAttr == null)
            {
                throw new AddInLoaderException(string.Format(
                    "Add-in implementation {0} must be marked with {1} attribute.",
                    Type.FullName, typeof(PluginAttribute).Name));
            }
            // Obtain attribute description.

            var Result = new Dictionary<string, object>();

            foreach (var Property in GetPropertiesRespectingAncestry(PluginEntryAttr.GetType()))
            {
                Result.Add(Property.Name, Property.GetValue(PluginEntryAttr, null));
            }

            return Result;
        }
        #endregion

        #region Attribute goodies.
        /// <summary>
        /// Retrieves an attribute form the memeber
        /// </summary>
        /// <typeparam name="T">Attribute type.</typeparam>
        /// <returns>Attribute, or null if it was not declared.</returns>
        public static T GetAttribute<T>(MemberInfo Member) where T : Attribute
        {
            return GetAttributesImpl<T>(Member).FirstOrDefault();
        }

        public static T GetAttribute<T>(IPluginMetaInformationProvider provider, MemberInfo Member) where T : Attribute
        {
            return provider.GetAttributes<T>(Member).FirstOrDefault();
        }

        /// <summary>
        /// Retrieves an enumeration of attributes of a type from the attribute provider.
        /// We need this method instead of <see cref="IPluginMetaInformationProvider"/> since
        /// reflection API does not provide any good way to filter a list of atributes
        /// for a specified attribute type.
        /// </summary>
        public static IEnumerable<T> GetAttributesImpl<T>(MemberInfo Member) where T : Attribute
        {
            return Attribute.GetCustomAttributes(Member, true).Where(A => A is T).Cast<T>();
        }

        public static bool HasAttribute<T>(MemberInfo Member) where T : Attribute
        {
            return GetAttribute<T>(Member) != null;
        }

        public static bool HasAttribute<T>(IPluginMetaInformationProvider provider, MemberInfo Member) where T : Attribute
        {
            return GetAttribute<T>(provider, Member) != null;
        }
        #endregion

        #region Property goodies.
        /// <summary>
        /// Determines whether the property should be exposed to the data object
        /// attribute list. We interpret only the getter and setter accessibility.
        /// Properties with public accessors, or marked as standard fields, will be processed by the add-in loader.
        /// </summary>
        /// <param name="Property">Property.</param>
        /// <returns>True if property must be seen by the add-in loader.</returns>
        public static bool IsVisibleDataObjectField(PropertyInfo Property)
        {
            return IsVisibleDataObjectFieldImpl(Property, P => GetAttribute<StandardFieldAttribute>(P));
        }

        public static bool IsVisibleDataObjectField(IPluginMetaInformationProvider provider, PropertyInfo Property)
        {
            return IsVisibleDataObjectFieldImpl(Property, P => GetAttribute<StandardFieldAttribute>(provider, P));
        }

        public static bool IsVisibleDataObjectFieldImpl(PropertyInfo Property, Func<PropertyInfo, Attribute> Locator)
        {
            try
            {
                if (Property.GetGetMethod(true).IsPublic &&
                    Property.GetSetMethod(true).IsPublic)
                {
                    return true;
                }

                if (Locator(Property) is StandardFieldAttribute)
                {
                    return true;
                }
            }
            catch { /* Drop incorrect accessors. */ }

            // All other properties must NOT be checked by this loader.
            return false;
        }

        public static IEnumerable<PropertyInfo> GetPropertiesRespectingAncestry(Type Type)
        {
            return GetPropertiesRespectingAncestry(Type,
                BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty);
        }

        /// <summary>
        /// Discovers properties in a type hierarchy. The methods takes special care
        /// about type deriviation, and tries to retrieve properties from the base class first, if plausible.
        /// The specified type hierarchy should not contain properties with the same name.
        /// </summary>
        /// <param name="Type">Type of the object to retrieve properties from.</param>
        /// <param name="Flags">Access flags.</param>
        /// <returns>Array of properties.</returns>
        public static IEnumerable<PropertyInfo> GetPropertiesRespectingAncestry(Type Type, BindingFlags Flags)
        {
            var Result = new List<PropertyInfo>();
            
            if (Type.BaseType != null)
            {
                Result.AddUniqueRange(GetPropertiesRespectingAncestry(Type.BaseType, Flags));
            }

            Result.AddUniqueRange(Type.GetProperties(Flags));

            return Result;
        }

        /// <summary>
        /// Retrieves properties that are exported by a specified type. The method looks for
        /// a field attribute, and keeps only the properties that are visible to the loader.
        /// </summary>
        /// <param name="Type">Type for get properties from.</param>
        /// <returns>Array of properties.</returns>
        internal static IEnumerable<PropertyInfo> GetDataObjectProperties(Type Type)
        {
            return (from Property in (from Property in GetPropertiesRespectingAncestry(Type, DataObjectPropertyDiscoveryBindingFlags)
                                      where HasAttribute<FieldAttribute>(Property)
                                      select Property)
                    where IsVisibleDataObjectField(Property)
                    select Property)
                    .ToArray();
        }

        private static IEnumerable<PropertyInfo> GetDataObjectProperties(IPluginMetaInformationProvider provider, Type Type)
        {
            return (from Property in (from Property in GetPropertiesRespectingAncestry(Type, DataObjectPropertyDiscoveryBindingFlags)
                                      where HasAttribute<FieldAttribute>(provider, Property)
                                      select Property)
                    where IsVisibleDataObjectField(provider, Property)
                    select Property)
                    .ToArray();
        }
        #endregion

        #region Topic goodies.
        /// <summary>
        /// Obtains a collection of data object fields from a specified type. This method
        /// should be tolerant with respect to non-topic types.
        /// </summary>
        /// <param name="Type">Type to check.</param>
        /// <returns>Array of data object fields.</returns>
        public static IEnumerable<TopicField> GetDataObjectFieldsImpl(IPluginMetaInformationProvider provider, Type Type)
        {
            var Properties = GetDataObjectProperties(provider, Type);
            var Result = new List<TopicField>();

            foreach (var Property in Properties)
            {
                var Field = GetAttribute<FieldAttribute>(provider, Property);

                var DataObjectField = new TopicField
                {
                    Attribute = Field,
                    PropertyType = Property.PropertyType,
                };

                Result.Add(DataObjectField);
            }

            return Result;
        }

        /// <summary>
        /// Creates a topic object with the data object fields of a specified type.
        /// </summary>
        /// <param name="Type">Type to process.</param>
        /// <returns>Topic object instance.</returns>
        private static TopicObject CreateTopicObjectForReflectedType(IPluginMetaInformationProvider provider, Type Type)
        {
            var TopicAttr = GetAttribute<TopicAttribute>(provider, Type);

            if (TopicAttr == null)
            {
                return new TopicObject();
            }

            var Fields = provider.GetDataObjectFields(Type).ToArray();

            if (Fields.Length == 0)
            {
                // Empty data objects are not allowed.
                return new TopicObject();
            }

            return new TopicObject
            {
                ObjectType = Type,
                Type = TopicAttr.Type,
                Fields = Fields,
            };
        }
        #endregion

        /// <summary>
        /// Returns a dictionary of topics that can be exported by this add-in, bound to their respective data objects types.
        /// </summary>
        /// <returns>Topic mapping.</returns>
        public static Dictionary<TopicType, TopicObject> GetPluginTopics(IPluginMetaInformationProvider provider)
        {
            var Result = new Dictionary<TopicType, TopicObject>();

            // Obtain the topic name and data type name.
            foreach (var Type in provider.Types.Where(T => HasAttribute<TopicAttribute>(provider, T)))
            {
                // Extract topic information.
                TopicObject Object = CreateTopicObjectForReflectedType(provider, Type);

                // Verify type information.
                if (!Object.IsValid) continue;

                // Insert the topic object to the map.
                InsertTopicObject(Result, Object);
            }

            // All predefined topics.
            AddTopicsForStaticDataTypes(provider, Result);

            return Result;
        }

        private static void InsertTopicObject(Dictionary<TopicType, TopicObject> Topics, TopicObject Object)
        {
            if (Topics.ContainsKey(Object.Type))
            {
                var ExistingTopicObject = Topics[Object.Type];

                if (Object.ObjectType.IsSubclassOf(ExistingTopicObject.ObjectType))
                {
                    Topics.Remove(Object.Type);
                    // Proceed to the next step.
                }
                else
                {
                    throw new AddInLoaderException(string.Format(
                        "Data object type redefinition. Existing type: '{0}', new type: '{1}'.",
                        ExistingTopicObject.ObjectType, Object.ObjectType));
                }
            }

            Topics.Add(Object.Type, Object);
        }

        /// <summary>
        /// Adds topics for well-known data types.
        /// </summary>
        private static void AddTopicsForStaticDataTypes(IPluginMetaInformationProvider provider, Dictionary<TopicType, TopicObject> Topics)
        {
            // The following well-known types may or may not be reimplemented by a third-party add-in.
            var BaseClasses = new Type[]
            {
                typeof (SymbolDataInternal),
                typeof (QuoteDataInternal),
                typeof (MarketDepthDataInternal),
                typeof (ExecutionDataInternal),
                typeof (MessageDataInternal),
                typeof (ConnectionStateDataInternal),
            };

            foreach (var BaseClass in BaseClasses)
            {
                TopicObject Object = CreateTopicObjectForReflectedType(provider, BaseClass);

                if (Object.IsValid)
                {
                    InsertTopicObject(Topics, Object);
                }
            }

            // The following topics must be implemented by a third-party add-in.
            var ImplementationRequiredClasses = new Type[]
            {
                typeof (PositionData),
                typeof (AccountData),
            };

            foreach (var ImplementationRequiredClass in ImplementationRequiredClasses)
            {
                var Object = CreateTopicObjectForReflectedType(provider, ImplementationRequiredClass);

                if (Object.IsValid)
                {
                    // All implementation-required topics are declared here, but the plugin
                    // author is allowed to override the topics.
                    if (Topics.ContainsKey(Object.Type)) continue;

                    InsertTopicObject(Topics, Object);
                }
            }
        }
        #region Typical add-in meta information

        /// <summary>
        /// Gets a collection of supported symbol types.
        /// </summary>
        /// <returns>Collection of symbol category values.</returns>
        public static IEnumerable<SymbolType> GetSupportedSymbolTypes(IPluginMetaInformationProvider provider)
        {
            var Type = GetPluginType(provider);

            if (Type == null)
            {
                ThrowNoPluginImplementationException();
            }

            var Attribute = GetAttribute<SupportedSymbolTypesAttribute>(provider, Type);

            // Base symbol type must be implemented in 3-rd party add-in's.
            if (Attribute == null)
            {
                return new List<SymbolType>();
            }

            return Attribute.SymbolTypes;
        }

        public static IEnumerable<OrderAction> GetSupportedMultilegOrderActions(IPluginMetaInformationProvider provider)
        {
            var Type = GetPluginType(provider);

            if (Type == null)
            {
                ThrowNoPluginImplementationException();
            }

            var Attribute = GetAttribute<SupportedMultilegOrderActionsAttribute>(provider, Type);

            if (Attribute == null)
            {
                return new List<OrderAction>();
            }

            return Attribute.OrderActions;
        }

        public static IEnumerable<DependencyAttribute> GetPluginDependencies(IPluginMetaInformationProvider provider)
        {
            var Type = GetPluginType(provider);

            if (Type == null)
            {
                ThrowNoPluginImplementationException();
            }

            return provider.GetAttributes<DependencyAttribute>(Type);
        }
        #endregion

        #region Order ticket topics.
        private static IEnumerable<string> AddRequiredOrderDefaults(IEnumerable<string> defaults)
        {
            var list = new List<string>();
            foreach (var requiredField in new[] {"type", "quantity"})
            {
                if (!defaults.Any(field => string.Compare(field, requiredField, StringComparison.InvariantCultureIgnoreCase)==0))
                    list.Add(requiredField);
            }
            list.AddRange(defaults);
            return list;
        }

        private static IEnumerable<String> AddRequiredOrderInputs(IEnumerable<String> Inputs)
        {
            var Result = new List<string>();

            var RequiredFields = new[]
            {
                "symbol", "type", "account", "action", "quantity", "limit-price", "stop-price",
            };

            foreach (var RequiredField in RequiredFields)
            {
                if (!Inputs.Any(Field => string.Compare(Field, RequiredField, StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    Result.Add(RequiredField);
                }
            }

            Result.AddRange(Inputs);

            return Result;
        }

        private static IEnumerable<String> AddRequiredMultilegOrderInputs(IEnumerable<String> Inputs)
        {
            var Result = new List<string>();

            var RequiredFields = new[]
            {
                "symbol", "account", "multileg-symbol", "multileg-action", "multileg-quantity", "type",
            };

            foreach (var RequiredField in RequiredFields)
            {
                if (!Inputs.Any(Field => string.Compare(Field, RequiredField, StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    Result.Add(RequiredField);
                }
            }

            Result.AddRange(Inputs);

            return Result;
        }

        /// <summary>
        /// Determines order input fields from order data type.
        /// The methos also collects plugin requirements, and non-collided order input fields.
        /// </summary>
        public static IEnumerable<String> GetOrderInputs(IPluginMetaInformationProvider provider, TopicObject orderTopic)
        {
            var OrderInputs = (from Field in GetOrderTopicFieldsFromAttribute<OrderInputsAttribute>(provider, orderTopic)
                               select Field).ToArray();

            if (OrderInputs.Length != OrderInputs.Distinct().Count())
            {
                throw new AddInLoaderException("Order input field set contains duplicated fields.");
            }

            return AddRequiredOrderInputs(OrderInputs);
        }

        /// <summary>
        /// Determines multileg order input fields from order data type.
        /// </summary>
        public static IEnumerable<String> GetMultilegOrderInputs(IPluginMetaInformationProvider provider, TopicObject orderTopic)
        {
            var MultilegOrderInputs = (from Field in GetOrderTopicFieldsFromAttribute<MultilegOrderInputsAttribute>(provider, orderTopic)
                                       select Field).ToArray();

            if (MultilegOrderInputs.Length != MultilegOrderInputs.Distinct().Count())
            {
                throw new AddInLoaderException("Multileg order input field set contains duplicated fields.");
            }

            return AddRequiredMultilegOrderInputs(MultilegOrderInputs);
        }

        public static IEnumerable<String> GetOrderDefaults(IPluginMetaInformationProvider provider, TopicObject orderTopic)
        {
            var OrderDefaults = (from Field in GetOrderTopicFieldsFromAttribute<OrderDefaultsAttribute>(provider, orderTopic)
                                 select Field).ToArray();

            if (OrderDefaults.Length != OrderDefaults.Distinct().Count())
            {
                throw new AddInLoaderException("Order default field set contains duplicated fields.");
            }

            var OrderInputFields = GetOrderInputs(provider, orderTopic);

            if (OrderDefaults.Any(Field => !OrderInputFields.Contains(Field)))
            {
                throw new AddInLoaderException("Order default field set contains fields " +
                    "that are not declared in order input fields.");
            }

            return AddRequiredOrderDefaults(OrderDefaults);
        }

        private static IEnumerable<String> GetOrderTopicFieldsFromAttribute<T>(IPluginMetaInformationProvider provider, TopicObject orderTopic)
            where T : AbstractFieldListAttribute
        {
            var attribute = GetAttribute<T>(provider, orderTopic.ObjectType);

            if (attribute == null)
            {
                return new List<String>();
            }

            // Create a list of order data fields.
            var Result = (from Field in orderTopic.Fields select Field.Attribute.Id).ToArray();

            if (attribute.Fields == null)
            {
                return Result;
            }

            // Verify that every referenced field is present in orderTopic.
            foreach (var Name in attribute.Fields)
            {
                if (!Result.Contains(Name))
                {
                    throw new AddInLoaderException(string.Format(
                        "Order topic does not contain referenced field: {0}", Name));
                }
            }

            return attribute.Fields;
        }
        #endregion

        #region Predefined type discovery helpers.
        /// <summary>
        /// Checks for ConnectionSettings type descendants.
        /// </summary>
        /// <returns>Plugin connection settings entry type.</returns>
        public static Type GetConnectionSettingsType(IPluginMetaInformationProvider provider)
        {
            var InstanceType = ZeroOrOneDescendantTypes<ConnectionSettings>(provider);
            CheckIfTypeCanBeInstantiated(InstanceType, "connection settings");
            return InstanceType;
        }

        /// <summary>
        /// Checks for OrderData type descendants.
        /// </summary>
        /// <returns>Plugin order data entry type.</returns>
        public static Type GetOrderDataType(IPluginMetaInformationProvider provider)
        {
            var InstanceType = ZeroOrOneDescendantTypes<OrderData>(provider);
            CheckIfTypeCanBeInstantiated(InstanceType, "order data");
            return InstanceType;
        }

        /// <summary>
        /// Checks for PositionData type descendants.
        /// </summary>
        /// <returns>Plugin position data entry type.</returns>
        public static Type GetPositionDataType(IPluginMetaInformationProvider provider)
        {
            var InstanceType = SingleDescendantTypeOrSelf<PositionData>(provider);
            CheckIfTypeCanBeInstantiated(InstanceType, "position data");
            return InstanceType;
        }

        /// <summary>
        /// Checks for AccountData type descendants.
        /// </summary>
        /// <returns>Plugin account data entry type.</returns>
        public static Type GetAccountDataType(IPluginMetaInformationProvider provider)
        {
            var InstanceType = SingleDescendantTypeOrSelf<AccountData>(provider);
            CheckIfTypeCanBeInstantiated(InstanceType, "account data");
            return InstanceType;
        }
        #endregion

        #region Plugin properties.
        /// <summary>
        /// Indicates whether the series topics and non-series topics can be exposed via the same data stream.
        /// </summary>
        public static bool GetDataStreamingSupported(IPluginMetaInformationProvider provider)
        {
            bool? value = (bool?) GetPluginAttributes(provider)["DataStreamingSupported"];
            return value == null || value.Value;
        }        
        
        
        /// <summary>
        /// Indicates whether multileg orders must be handled by the add-in.
        /// If it returns true, the add-in *must* handle multileg orders.
        /// If it return false, the add-in *must* ignore multileg-specific stuff.
        /// </summary>
        public static bool GetMultilegOrdersSupported(IPluginMetaInformationProvider provider)
        {
            bool? value = (bool?) GetPluginAttributes(provider)["MultilegOrdersSupported"];
            return value != null && value.Value;
        }
        #endregion

        #region Helpers.
        /// <summary>
        /// Retrieves an array of types the deriving from a specified class.
        /// </summary>
        /// <typeparam name="T">Type to scan.</typeparam>
        /// <returns>Array of descendant types.</returns>
        private static Type[] GetDescendantsOf<T>(IPluginMetaInformationProvider provider)
        {
            return (from Type in provider.Types
                    where typeof(T).IsAssignableFrom(Type)
                    select Type).ToArray();
        }

        private static void CheckIfTypeCanBeInstantiated(Type Type, string Description)
        {
            if (Type != null && Type.IsAbstract)
            {
                // This class cannot be abstract.
                throw new AddInLoaderException(string.Format(
                    "Object that represents {0} ({1}) must NOT be abstract",
                    Description, Type.FullName));
            }
        }

        /// <summary>
        /// Retrieves the only data object type derived from the specified type.
        /// </summary>
        /// <typeparam name="T">Type to scan.</typeparam>
        /// <returns>The only descendant type.</returns>
        public static Type SingleDescendantTypeImpl<T>(IPluginMetaInformationProvider provider)
        {
            var Types = GetDescendantsOf<T>(provider);

            if (Types.Length != 1)
            {
                throw new AddInLoaderException(
                    string.Format("There are zero or more than one class that derived from {0}",
                    typeof(T)));
            }

            return Types.First();
        }

        private static Type ZeroOrOneDescendantTypes<T>(IPluginMetaInformationProvider provider)
        {
            var Types = GetDescendantsOf<T>(provider);

            if (Types.Length > 1)
            {
                throw new AddInLoaderException(
                    string.Format("There is more than one object that derives from {0}",
                    typeof(T)));
            }

            return Types.FirstOrDefault();
        }
        
        private static Type SingleDescendantTypeOrSelf<T>(IPluginMetaInformationProvider provider)
        {
            return ZeroOrOneDescendantTypes<T>(provider) ?? typeof(T);
        }
        #endregion Helpers.
    }
}
