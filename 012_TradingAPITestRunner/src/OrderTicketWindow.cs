using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ApplicationSideRecordData = Trading.ApplicationSideRecordData;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Places a new order, or modifies OrderData when it is set. Shows one control per order input
    /// of the plug-in; the plug-in's domains and read-only flags are fetched again after each change.
    /// </summary>
    public partial class OrderTicketWindow : Form
    {
        private readonly List<CommonControl> controls = new List<CommonControl>();

        public OrderTicketWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order to modify; null for a new order.
        /// </summary>
        public ApplicationSideRecordData OrderData { get; set; }
        public Connection Connection { get; set; }

        private void OrderTicketWindow_Load(object sender, EventArgs e)
        {
            Text = OrderData == null ? "New Order" : "Modify Order " + OrderData.Id;
            submitButton.Text = OrderData == null ? "&Place" : "&Modify";

            foreach (var field in Connection.Host.GetOrderInputFields())
            {
                var control = new CommonControl(field);
                if (OrderData != null && OrderData.HasValue(field.Attribute.Id))
                {
                    control.Value = OrderData[field.Attribute.Id];
                }
                ((ComboBox)control.InnerControl).SelectionChangeCommitted += (s, args) => UpdateDomains();
                // Leave, not Validated: closing validates every field, which would report a rejected value once per field.
                control.InnerControl.Leave += (s, args) => UpdateDomains();
                fieldsTable.Controls.Add(new Label { Text = field.Attribute.Id, AutoSize = true, Anchor = AnchorStyles.Left });
                fieldsTable.Controls.Add(control.InnerControl);
                controls.Add(control);
            }

            UpdateDomains();
        }

        private ApplicationSideRecordData CreateRecord()
        {
            var record = new ApplicationSideRecordData();
            if (OrderData != null)
            {
                foreach (var field in OrderData.Fields)
                {
                    record[field] = OrderData[field];
                }
            }
            foreach (var control in controls)
            {
                var value = control.Value;
                if (value != null)
                {
                    record[control.Field.Attribute.Id] = value;
                }
            }
            return record;
        }

        private void UpdateDomains()
        {
            // A ticket left open after its connection ended has no plug-in to ask.
            if (Connection.Plugin == null)
            {
                return;
            }
            Trading.DomainsAndReadonly domains;
            try
            {
                domains = Connection.Plugin.GetDomains(CreateRecord(), OrderData == null);
            }
            catch (Exception ex)
            {
                // A typed value that the field's type or the plug-in rejects is reported, as on submit.
                MessageBox.Show(ex.Message);
                return;
            }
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

        private void submitButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (OrderData == null)
                {
                    Connection.Plugin.PlaceOrder(CreateRecord(), OnOrderOperationCompleted);
                }
                else
                {
                    Connection.Plugin.ReplaceOrder(CreateRecord(), OnOrderOperationCompleted);
                }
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
