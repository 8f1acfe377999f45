/*
 * Reflection-backed content that reads and writes a parent object's properties by field id. The
 * map from id to property is built on the first use of Fields. It uses PluginMetaInfo's property
 * list for the parent type and each property's FieldAttribute id, then stays cached on the
 * instance.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using MiroZa.quaviRel.Trading.Exceptions;
using System.Reflection;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	public class RecordDataContent: IRecordDataContent
	{
		private Dictionary<string, PropertyInfo> fields;
		private readonly object parent;
		public RecordDataContent(object parent)
		{
			this.parent = parent;
		}

		public IDictionary<string, PropertyInfo> Fields
		{
			get {
				if (fields != null)
				{
					return fields;
				}
				// Two properties that share an id make Add throw ArgumentException while the map
				// is being built.
				fields = new Dictionary<string,PropertyInfo>();
				foreach(var prop in PluginMetaInfo.GetDataObjectProperties(parent.GetType()))
				{
					string id = PluginMetaInfo.GetAttribute<FieldAttribute>(prop).Id;
					fields.Add(id, prop);
				}
				return fields;
			}
		}

		public virtual string GetFieldIdByPropertyName(string name)
		{
			// Linear scan of the map that returns the id of the first property with this name, or
			// throws if there is none.
			foreach (var p in Fields.Where((pair) => pair.Value.Name == name))
			{
				return p.Key;
			}
			throw new ArgumentException(string.Format("Property named '{0}' does not exist in object of type '{1}'.",
			 name, parent.GetType().FullName));
		}

		public virtual object this[string field]
		{
			get
			{
				PropertyInfo prop;
				if (Fields.TryGetValue(field,out prop))
				{
					return prop.GetValue(parent,null);
				}
				else
				{
					// An unknown id reads as null, which cannot be told apart from a property
					// whose value is null.
					return null;
				}
			}
			set
			{
				PropertyInfo prop;
				// Unknown ids are ignored on write; SetValue throws if the value does not fit the
				// property's type.
				if (Fields.TryGetValue(field,out prop))
				{
					prop.SetValue(parent,value,null);
				}
			}
		}
	}
}
