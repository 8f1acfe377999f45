using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading.Internals;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Edits one field of an order: a combo box that lists the field's domain, or takes typed text
    /// when the domain is empty. Typed text is converted to the field's type.
    /// </summary>
    class CommonControl
    {
        readonly ComboBox comboBox;

        public CommonControl(TopicField field)
        {
            Field = field;
            comboBox = new ComboBox { Dock = DockStyle.Fill };
            InnerControl = comboBox;
        }

        public TopicField Field { get; private set; }

        public Control InnerControl { get; private set; }

        /// <summary>
        /// The values to choose from; the current value stays selected when the new domain holds it.
        /// </summary>
        public object[] Domain
        {
            get { return comboBox.Items.Cast<object>().ToArray(); }
            set
            {
                var current = Value;
                comboBox.Items.Clear();
                comboBox.Items.AddRange(value ?? new object[0]);
                Value = current;
            }
        }

        public object Value
        {
            get
            {
                if (comboBox.SelectedItem != null)
                    return comboBox.SelectedItem;
                if (string.IsNullOrEmpty(comboBox.Text))
                    return null;
                // A field the program handles as text (the order type, whose domain is its names) stays text.
                var converter = TypeDescriptor.GetConverter(Field.PropertyType);
                return converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(comboBox.Text) : comboBox.Text;
            }
            set
            {
                int index = value == null ? -1 : comboBox.Items.IndexOf(value);
                if (index >= 0)
                    comboBox.SelectedIndex = index;
                else
                {
                    comboBox.SelectedIndex = -1;
                    comboBox.Text = value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
