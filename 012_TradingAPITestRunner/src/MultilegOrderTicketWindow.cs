/*
 * Builds an order ticket from the plug-in's multileg inputs: each scalar field gets one row, and
 * four leg rows carry the array fields. Every committed selection in a scalar field rebuilds the
 * whole record, legs included, and asks the plug-in for fresh domains and read-only flags. Place
 * sends that same record and closes the window only when the plug-in reports no error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using ApplicationSideRecordData = Trading.ApplicationSideRecordData;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Places a multileg order: the plug-in's multileg order inputs, and up to four legs of symbol,
    /// quantity and action; a leg whose check box is cleared is left out.
    /// </summary>
    public partial class MultilegOrderTicketWindow : Form
    {
        /// <summary>
        /// Number of leg rows created on load.
        /// </summary>
        private const int LegCount = 4;
        /// <summary>
        /// Scalar field controls in the plug-in's field order; CreateRecord and UpdateDomains both
        /// walk this list, while legs holds the leg rows.
        /// </summary>
        private readonly List<CommonControl> controls = new List<CommonControl>();
        private readonly List<OrderLegControl> legs = new List<OrderLegControl>();

        public MultilegOrderTicketWindow()
        {
            InitializeComponent();
        }

        public Connection Connection { get; set; }

        private void MultilegOrderTicketWindow_Load(object sender, EventArgs e)
        {
            // The leg fields are arrays on the order; they are edited per leg below.
            foreach (var field in Connection.Host.GetMultilegOrderInputFields().Where(field => !field.PropertyType.IsArray))
            {
                var control = new CommonControl(field);
                ((ComboBox)control.InnerControl).SelectionChangeCommitted += (s, args) => UpdateDomains();
                // Label first, then control: the two-column table fills row by row, so each
                // field's name sits to the left of its input.
                fieldsTable.Controls.Add(new Label { Text = field.Attribute.Id, AutoSize = true, Anchor = AnchorStyles.Left });
                fieldsTable.Controls.Add(control.InnerControl);
                controls.Add(control);
            }

            var actions = Connection.Host.GetSupportedMultilegOrderActions().ToArray();
            for (int i = 0; i < LegCount; i++)
            {
                var leg = new OrderLegControl(actions);
                legsTable.Controls.Add(leg.CheckBoxControl);
                foreach (var control in leg.Values)
                {
                    legsTable.Controls.Add(control.InnerControl);
                }
                legs.Add(leg);
            }

            // First domain update, made once all fields and legs exist so the initial record is
            // complete.
            UpdateDomains();
        }

        private ApplicationSideRecordData CreateRecord()
        {
            var record = new ApplicationSideRecordData();
            // Fields with no value are left out of the record entirely rather than sent as null.
            foreach (var control in controls.Where(control => control.Value != null))
            {
                record[control.Field.Attribute.Id] = control.Value;
            }

            var enabledLegs = legs.Where(leg => leg.Enabled).ToArray();
            // The three leg arrays are parallel: index i of each describes the same enabled leg,
            // in row order. With legs 1 and 3 checked, each array has two entries; with none
            // checked, all three are empty. An empty quantity converts to 0.
            record["multileg-symbol"] = enabledLegs.Select(leg => Convert.ToString(leg["multileg-symbol"].Value)).ToArray();
            record["multileg-quantity"] = enabledLegs.Select(leg => Convert.ToInt32(leg["multileg-quantity"].Value)).ToArray();
            record["multileg-action"] = enabledLegs.Select(leg => (OrderAction)leg["multileg-action"].Value).ToArray();
            return record;
        }

        private void UpdateDomains()
        {
            var domains = Connection.Plugin.GetMultilegOrderDomains(CreateRecord(), true);
            foreach (var control in controls)
            {
                var id = control.Field.Attribute.Id;
                if (domains.HasDomain(id))
                {
                    control.Domain = domains.GetDomain(id);
                }
                control.InnerControl.Enabled = !domains.GetReadonly(id);
            }
        }

        private void placeButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors thrown by the call itself are shown here; an error the plug-in reports
                // later arrives through OnOrderOperationCompleted, which keeps the window open so
                // the order can be corrected and placed again.
                Connection.Plugin.PlaceOrder(CreateRecord(), OnOrderOperationCompleted);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void OnOrderOperationCompleted(ApplicationSideRecordData orderData, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                MessageBox.Show(error);
                return;
            }
            Close();
        }
    }
}
