/*
 * Groups the three editable controls of one order leg (symbol, quantity and action), keyed by
 * field id, and ties their enabled state to a checkbox. The constructor builds one CommonControl
 * per field and limits the action control's choices to the actions the caller supplies. Ticking or
 * clearing the checkbox sets every control's enabled flag to match.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using MiroZa.quaviRel.Trading;

namespace TradingAPITestRunner
{
	class OrderLegControl : Dictionary<string, CommonControl>
	{
		private static readonly MiroZa.quaviRel.Trading.Internals.TopicField[] ControlFields = {
			new MiroZa.quaviRel.Trading.Internals.TopicField(new MiroZa.quaviRel.Trading.Internals.Attributes.StandardFieldAttribute("multileg-symbol"), typeof(string)),
			new MiroZa.quaviRel.Trading.Internals.TopicField(new MiroZa.quaviRel.Trading.Internals.Attributes.StandardFieldAttribute("multileg-quantity"), typeof(int)),
			new MiroZa.quaviRel.Trading.Internals.TopicField(new MiroZa.quaviRel.Trading.Internals.Attributes.StandardFieldAttribute("multileg-action"), typeof(OrderAction))
		};

		public OrderLegControl(OrderAction[] supportedMultilegOrderActions)
		{
			foreach (var field in ControlFields)
			{
				CommonControl control = new CommonControl(field);
				Add(field.Attribute.Id, control);
				
				if (field.Attribute.Id == "multileg-action")
				{
					// The action control's choices are the supplied actions, boxed as objects.
					control.Domain = supportedMultilegOrderActions.Cast<object>().ToArray();
				}
			}

			// The checkbox starts ticked, so a new leg counts as included until the user clears
			// it.
			CheckBoxControl = new CheckBox {Checked = true};
			CheckBoxControl.CheckedChanged += OnCheckedChanged;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			UpdateAvailability();
		}

		/// <summary>
		/// Pushes the checkbox state onto each inner control, so clearing it greys out the whole
		/// leg.
		/// </summary>
		private void UpdateAvailability()
		{
			foreach (var c in Values)
			{
				c.InnerControl.Enabled = Enabled;
			}
		}

		/// <summary>
		/// A checkbox that can be used to exclude an order leg from
		/// a multi-leg order.
		/// </summary>
		public CheckBox CheckBoxControl { get; private set; }

		/// <summary>
		/// Specifies if the order leg enabled.
		/// </summary>
		public bool Enabled { get { return CheckBoxControl.Checked; } }
	}
}
