using MiroZa.quaviRel.Trading.Internals.Attributes;
using System;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute that marks field as custom field for UI purposes.
    /// These fields are searched in <see cref="MultilegOrderInputsAttribute"/> and
    /// <see cref="OrderDefaultsAttribute"/> and the UI is built using this information
    /// </summary>
    public sealed class CustomFieldAttribute : FieldAttribute
    {
        public CustomFieldAttribute(string Id)
            : base(Id)
        {
            IsColumnVisibleByDefault = true;
            IsColumnAutoSized = false;
            DefaultColumnWidth = 100;
            IsOptional = false;
            Format = FormatType.None;
            DecimalPlaces = -1;
        }

        public CustomFieldAttribute(string Id, string DisplayName)
            : this(Id)
        {
            this.DisplayName = DisplayName;
        }

        public string DisplayName { get; set; }
        public bool IsColumnVisibleByDefault { get; set; }
        public bool IsColumnAutoSized { get; set; }
        public int DefaultColumnWidth { get; set; }
        public bool IsOptional { get; set; }
        public FormatType Format { get; set; }
        public object OrderDefaultValue { get; set; }
        public int DecimalPlaces { get; set; }
    }
}
