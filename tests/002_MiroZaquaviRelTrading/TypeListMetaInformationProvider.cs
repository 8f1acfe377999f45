/*
 * Serves a fixed type list through the provider interface and hands attribute and field lookups to
 * PluginMetaInfo's own implementations, so the tests run the library's logic and not a copy of it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;

namespace Tests.MiroZaquaviRelTrading
{
    // Hands 002's PluginMetaInfo the types of a plug-in the way a host's provider does, from a list of types.
    class TypeListMetaInformationProvider : IPluginMetaInformationProvider
    {
        public TypeListMetaInformationProvider(params Type[] types) { Types = types; }

        public string Id { get { return "test"; } }
        public string Name { get { return "test"; } }
        public string AssemblyPath { get { return null; } }
        public IEnumerable<Type> Types { get; private set; }

        public IEnumerable<T> GetAttributes<T>(MemberInfo Member) where T : Attribute
        {
            return PluginMetaInfo.GetAttributesImpl<T>(Member);
        }

        public IEnumerable<TopicField> GetDataObjectFields(Type Type)
        {
            return PluginMetaInfo.GetDataObjectFieldsImpl(this, Type);
        }

        public IPlugin CreatePlugin()
        {
            // This goes through GetPluginType, so a list that GetPluginType refuses throws here
            // too; Activator also needs a public parameterless constructor on the plug-in type.
            return (IPlugin)Activator.CreateInstance(PluginMetaInfo.GetPluginType(this));
        }
    }
}
