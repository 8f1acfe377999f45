/*
 * Defines an identified record whose content maps field identifiers to properties, with a
 * string-keyed indexer for values and lookup of identifiers by property name.
 */
using MiroZa.quaviRel.Trading.Internals;
using System.Collections.Generic;
using System.Reflection;

namespace MiroZa.quaviRel.Trading.Internals
{
    public interface IRecordData
    {
        string Id { get; }
        IRecordDataContent Content { get; }
    }

    public interface IRecordDataContent
    {
        IDictionary<string, PropertyInfo> Fields { get; }
        object this[string field] { get; set; }
        string GetFieldIdByPropertyName(string name);
    }
}
