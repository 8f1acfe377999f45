/*
 * Describes a plugin assembly by identifier, name, path and types, offers reflection lookups of
 * attributes and data-object fields, and creates the plugin instance.
 */
using MiroZa.quaviRel.Trading.Attributes;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MiroZa.quaviRel.Trading.Internals
{
    public interface IPluginMetaInformationProvider
    {
        string Id { get; }
        string Name { get; }
        string AssemblyPath { get; }
        IEnumerable<Type> Types { get; }

        IEnumerable<T> GetAttributes<T>(MemberInfo Member) where T : Attribute;
        IEnumerable<TopicField> GetDataObjectFields(Type Type);
        IPlugin CreatePlugin();
    }
}
