/*
 * Tests OrderTicketWindow against a connected TestPlugin. The first test checks that a modify
 * ticket selects the order's type from the type choices the plug-in offers. The second checks that
 * closing a ticket whose quantity field holds non-numeric text shows no message box. Each test
 * destroys its Connection in a finally block.
 */
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using TradingAPITestRunner;
using TradingAPITestRunner.Tests;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class OrderTicketWindowTests
    {
        [Fact]
        public void ModifyTicketShowsTheOrdersTypeAmongTheOfferedTypes()
        {
            var plugin = new TestPlugin();
            // The stub's UpdateControls offers every supported order type by its user-facing name
            // as the type choices.
            plugin.UpdateControlsHandler = (p, ticket) => ticket.Type.Domain = p.SupportedOrderTypes.Select(t => t.UserType).ToArray();
            var connection = Connection.CreateInstance(new global::ManagedPluginHost.ManagedPluginHost(TestRunnerTests.PluginDirectory, plugin));
            try
            {
                connection.LoadPlugin();
                connection.Plugin.Connect(string.Empty);
                ConnectionTests.PumpUntil(connection, () => connection.State == ConnectionState.Connected);
                var order = new global::Trading.ApplicationSideRecordData();
                order["id"] = "1";
                order["type"] = "Limit"; // the program holds an order's type by its name
                using (var window = new OrderTicketWindow { OrderData = order, Connection = connection })
                {
                    window.Show();
                    // Finds the type combo box among the ticket's fields by its displayed text.
                    // SelectedItem must equal "Limit", meaning the value was matched to an offered
                    // item and not just typed in.
                    var type = window.Controls.Find("fieldsTable", true)[0].Controls.OfType<ComboBox>().First(box => box.Text == "Limit");
                    Assert.Equal("Limit", type.SelectedItem);
                }
            }
            finally
            {
                connection.DestroyInstance();
            }
        }

        [Fact]
        public void ATicketHoldingARejectedValueClosesWithoutReportingItAgain()
        {
            var connection = ConnectionTests.Connected(new TestPlugin());
            try
            {
                var ticket = new OrderTicketWindow { Connection = connection };
                ticket.Show();
                var fields = ticket.Controls.Find("fieldsTable", true)[0].Controls.Cast<Control>().ToList();
                // Each field's editor follows its label in fieldsTable, so the control after the
                // "quantity" label gets the non-numeric text "three".
                fields[fields.FindIndex(label => label.Text == "quantity") + 1].Text = "three";
                int messages = 0;
                // This Timer is the Windows Forms timer. It ticks inside the modal loop of any
                // message box shown during Close, counts it and closes it, so Close cannot block
                // the test.
                using (var timer = new Timer { Interval = 100 })
                {
                    // a message box shown while closing is counted and dismissed
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList().ForEach(box => { messages++; box.Close(); });
                    timer.Start();
                    ticket.Close();
                }
                // The ticket must actually close and be disposed even though it holds an invalid
                // value.
                Assert.True(ticket.IsDisposed);
                Assert.Equal(0, messages);
            }
            finally
            {
                connection.DestroyInstance();
            }
        }
    }
}
