/*
 * Describes a test symbol entry as string and nullable number properties shown in a property grid.
 * The attached converter lets the entry expand into its fields, with the user input listed first.
 */
using System;
using System.ComponentModel;

namespace ManagedPluginHost
{
	public class SortedTestUserInputConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context,
			object value,
			Attribute[] attributes)
		{
			// Descriptors come from the value itself, filtered by the given attributes. Sort then
			// puts OriginalUserInput first and orders the rest by the collection's default sort,
			// usually alphabetical.
			var props = TypeDescriptor.GetProperties(value, attributes);
			return props.Sort(new string[] { nameof(TestUserInput.OriginalUserInput) });
		}
	}

	[Serializable]
	[TypeConverter(typeof(SortedTestUserInputConverter))]
	[DisplayName("Test user input")]
	[Description("This is what quaviRel provides you with.")]
	public class TestUserInput
	{
		// Gets or sets symbol that was input by user.
		[DefaultValue("")]
		[DisplayName("User Input")]
		[Description("Symbol that user inputs.")]
		public string OriginalUserInput
		{
			get;
			set;
		}

		[Description("Exchange name that quaviRel provides you with.")]
		[DisplayName("Exchange name")]
		[DefaultValue("")]
		public string ExchangeName
		{
			get;
			set;
		}

		[DisplayName("Minimum Price Movement")]
		[Description("Min movement that plug-in must return on subscribe.")]
		public int? MinMovement
		{
			get;
			set;
		}

		[DisplayName("Price Scale")]
		[Description("Price scale that plug-in must return on subscribe.")]
		public int? PriceScale
		{
			get;
			set;
		}

		[DisplayName("Minimum Price Movement 2")]
		[Description("Min movement 2 that plug-in must return on subscribe.")]
		public int? MinMovement2
		{
			get;
			set;
		}

		[DefaultValue("")]
		[DisplayName("Description")]
		[Description("Description that quaviRel provides you with.")]
		public string Description
		{
			get;
			set;
		}

		/// <summary>
		/// The collapsed row shows this text, so it is null until OriginalUserInput is set.
		/// DefaultValue only marks a default and does not assign one.
		/// </summary>
		public override string ToString()
		{
			return OriginalUserInput;
		}
	}
}
