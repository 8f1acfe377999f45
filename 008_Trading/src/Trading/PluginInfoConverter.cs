using System;

using MiroZa.quaviRel.Trading.Internals;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace Trading
{
	class PluginInfoConverter
	{
		public PluginInfoConverter()
		{
		}

		public static TopicObject GetOrderTopic(Dictionary<TopicType, TopicObject> topicTypes)
		{
			if (!topicTypes.ContainsKey(TopicType.Order))
				return new TopicObject();

			TopicObject topicObj = new TopicObject();
			topicTypes.TryGetValue(TopicType.Order, out topicObj);
			return topicObj;
		}

		public static bool OptionalBooleanAttribute (Dictionary<string,object> attributes, string attributeName, 
			[MarshalAs(UnmanagedType.U1)]bool defaultValue)
		{
			object value = null;
			if (attributes.TryGetValue(attributeName, out value) == false)
				return defaultValue;

			if (value == null)
				return defaultValue;

			return Convert.ToBoolean(value.ToString());
		}

		public static UInt64 ParseVersion(string value)
		{
			string[] elems = value.Split('.');
			if (elems.Length < 2)
				return 0;

			UInt64 result = UInt64.Parse(elems[0]) <<16;
			result = ((UInt64.Parse(elems[1]) & 0xffff) | result) << 16;
			result = (((elems.Length > 2 ? UInt64.Parse(elems[2]) : 0UL) & 0xffff) | result) << 16;
			result = ((elems.Length > 3 ? UInt64.Parse(elems[3]) : 0UL) & 0xffff) | result;
			return result;
		}
	}
#if NATIVE
	class ExtractedPluginInfoHolder
	{	
		unsafe static ExtractedPluginInfo * value;
	
        public static unsafe ExtractedPluginInfo * Value
        {
            get { return value; }
            set { ExtractedPluginInfoHolder.value = value; }
        }
	}
#endif
}
