/*
 * Base for all record types: each instance creates one RecordDataContent over itself. That object
 * is exposed through the explicit IRecordData.Content and through a private property that is found
 * by name. GetContent searches the type chain for that property and falls back to the object's own
 * Content. It throws InvalidFieldValueException when neither yields content.
 */
using System;
using System.Reflection;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	public abstract class RecordData: IRecordData
	{
		[StandardField("id")]
		public string Id
		{
			get; set;
		}

		private readonly IRecordDataContent content;
		internal RecordData()
		{
			// One content object is created per record and never replaced, so every access path
			// returns the same instance.
			content = new RecordDataContent(this);
		}

		/// <summary>
		/// Type.GetProperty does not return private properties declared on base classes. The search
		/// therefore climbs BaseType until the type that declares the property is reached, or
		/// returns null when the chain ends.
		/// </summary>
		private static PropertyInfo GetProperty(Type type)
		{
			PropertyInfo prop = type.GetProperty("_RecordData_Content", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
			if (prop != null)
			{
				return prop;
			}
			else if (type.BaseType != null)
			{
				return GetProperty(type.BaseType);
			}
			else
			{
				return null;
			}
		}

		public static IRecordDataContent GetContent(IRecordData Object)
		{
			PropertyInfo prop = GetProperty(Object.GetType());
			// An object without the private property, such as an IRecordData not derived from this
			// class, falls back to its Content when that is non-null; otherwise it throws below.
			if (prop == null && Object.Content != null)
				return Object.Content;
			if (prop == null)
				throw new InvalidFieldValueException("Object",
				 string.Format("Object of type '{0}' does not implement required field.", Object.GetType().FullName));
			// The "as" cast yields null for a value that is not content, and the check below turns
			// that into an exception.
			IRecordDataContent content = prop.GetValue(Object, null) as IRecordDataContent;
			if (content == null)
				throw new InvalidFieldValueException("Object",
				 string.Format("Object of type '{0}' returned inappropriate object as its content.", Object.GetType().FullName));
			return content;
		}

		IRecordDataContent IRecordData.Content
		{
			get
			{
				return content;
			}
		}

		/// <summary>
		/// This name must match the string searched for in GetProperty; renaming it breaks
		/// GetContent for every record type.
		/// </summary>
		IRecordDataContent _RecordData_Content
		{
			get
			{
				return content;
			}
		}
	}
}
