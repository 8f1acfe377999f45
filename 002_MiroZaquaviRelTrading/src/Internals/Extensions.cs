/*
 * List helpers that collect properties so that a later property replaces an earlier one with the
 * same name and property type.
 */
using System.Reflection;
using System.Collections.Generic;

namespace MiroZa.quaviRel.Trading.Internals
{
	static class Extensions
	{
		public static void AddUnique(this List<PropertyInfo> List,PropertyInfo Value)
		{
			// A matched entry is removed and the new value is appended, so the replacement moves
			// to the end instead of keeping its old position.
			int i = List.FindIndex((Item) => Item.PropertyType == Value.PropertyType && Item.Name == Value.Name);
			if (i >= 0)
			{
				List.RemoveAt(i);
			}
			List.Add(Value);
		}

		public static void AddUniqueRange(this List<PropertyInfo> List,IEnumerable<PropertyInfo> Values)
		{
			foreach(var item in Values)
			{
				List.AddUnique(item);
			}
		}
	}
}
