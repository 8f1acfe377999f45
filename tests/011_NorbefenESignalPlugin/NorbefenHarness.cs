/*
 * Loads the Norbefen plug-in through ManagedPluginHost from the sibling project's build folder and
 * points its application settings at a local NorbefenServer. It also collects everything the
 * adapter raises into one shared Events list. A test constructs it, usually calls Connect (which
 * signs in through the settings dialog unless given a connection string), builds orders with
 * Order, sends them through Run, and checks results with Records or WaitFor. Events is written and
 * read under a lock on itself, and readers get a copied list. Dispose frees the plug-in before
 * stopping the server.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Stubs.Norbefen;
using Trading;

namespace Tests.Norbefen
{
    // The plug-in as the host loads it: ManagedPluginHost on 011's build output folder (dll and
    // manifest), its settings pointed at a NorbefenServer on a free loopback port. Records what the
    // adapter raises.
    sealed class NorbefenHarness : IDisposable
    {
        /// <summary>
        /// Created as a field initializer, so the server and its URIs exist before the constructor
        /// writes them into the plug-in's settings.
        /// </summary>
        public readonly NorbefenServer Server = new NorbefenServer();
        public readonly global::ManagedPluginHost.ManagedPluginHost Host;
        public readonly IEldarelPluginAdapter Adapter;
        /// <summary>
        /// Holds mixed records: ConnectionState values, raw order records, and the Position,
        /// Execution, Account and Completed wrappers. Records&lt;T&gt; and WaitFor&lt;T&gt; tell
        /// them apart by type.
        /// </summary>
        public readonly List<object> Events = new List<object>();
        /// <summary>
        /// Filled only by the timer in Connect, in the order the boxes were closed.
        /// </summary>
        public readonly List<string> MessageBoxes = new List<string>();
        public readonly Assembly Plugin;

        public NorbefenHarness()
        {
            // Example: a base directory ending in "bin\Debug\net48\" is trimmed to
            // "...\bin\Debug\net48". The parent's folder name, "Debug", then picks the matching
            // configuration of the plug-in build.
            string testDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string config = Path.GetFileName(Path.GetDirectoryName(testDir));
            // Four ".." steps climb from net48 past the configuration, bin and the test project
            // folder to the folder that holds both projects.
            Host = new global::ManagedPluginHost.ManagedPluginHost(Path.Combine(testDir, "..", "..", "..", "..", "011_NorbefenESignalPlugin", "bin", config, "net48"));
            Adapter = Host.LoadPlugin();
            // The assembly is looked up only after LoadPlugin has loaded it. Single throws if it
            // is missing or appears twice.
            Assembly plugin = Plugin = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "NorbefenESignalPlugin");
            // Settings.Default is read by reflection because the settings type lives in the
            // plug-in assembly, which is reachable only once loaded.
            var settings = (ApplicationSettingsBase)plugin.GetType("Norbefen.ESignal.Plugin.Properties.Settings").GetProperty("Default").GetValue(null, null);
            // Overwrites the in-memory settings of this domain only. A separate AppDomain reads
            // its own config file instead, as the SecondDomain test does.
            settings["BaseUri"] = Server.BaseUri;
            settings["SigninUri"] = Server.SigninUri;

            Adapter.OnConnectionStateEventHandler += s => Record(s);
            // Orders are recorded as bare ApplicationSideRecordData. Because of this,
            // WaitFor<ApplicationSideRecordData> matches only orders, while the other record kinds
            // arrive wrapped.
            Adapter.OnOrderDataEventHandler += Record;
            Adapter.OnPositionDataEventHandler += d => Record(new Position(d));
            Adapter.OnExecutionDataEventHandler += d => Record(new Execution(d));
            Adapter.OnAccountDataEventHandler += d => Record(new Account(d));
            // A completion whose record has no "id" is kept with a null Id, as it is for a failed
            // placement.
            Adapter.OnOrderOperationCompletedEventHandler += (d, error) => Record(new Completed(d.HasValue("id") ? d.Id : null, error));
        }

        /// <summary>
        /// These wrappers give each kind of record its own type, so Records&lt;Position&gt; and
        /// Records&lt;Account&gt; don't mix records that share ApplicationSideRecordData.
        /// </summary>
        public sealed class Position { public readonly ApplicationSideRecordData D; public Position(ApplicationSideRecordData d) { D = d; } }
        public sealed class Execution { public readonly ApplicationSideRecordData D; public Execution(ApplicationSideRecordData d) { D = d; } }
        public sealed class Account { public readonly ApplicationSideRecordData D; public Account(ApplicationSideRecordData d) { D = d; } }
        public sealed class Completed { public readonly string Id, Error; public Completed(string id, string error) { Id = id; Error = error; } }

        void Record(object record) { lock (Events) Events.Add(record); }

        public void Dispose()
        {
            Host.FreePlugin();
            Server.Dispose();
        }

        /// <summary>What the browser shows on the sign-in page: the one-time code.</summary>
        public string SigninCode()
        {
            // SigninUri must already end where a query parameter can follow, because "client_id=x"
            // is appended directly. The code is the text after the last colon, trimmed: for "Code:
            // AB12" the result is "AB12".
            using (WebClient client = new WebClient())
                return client.DownloadString(Server.SigninUri + "client_id=x").Split(':').Last().Trim();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            // Walks the control tree depth-first, listing each child before its descendants and
            // leaving out the parent itself.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>The connection-settings dialog: opened, "Sign in" clicked, the code entered, OK clicked.</summary>
        public string SignIn(string code = null)
        {
            using (ConnectionSettingsPropertyPageHost dialog = Host.CreateConnectionSettingsPropertyPage(""))
            {
                // Show rather than ShowDialog, so the call returns and the test can drive the
                // controls itself.
                dialog.Show();
                // Single requires exactly one button captioned "Sign in" anywhere in the dialog.
                All(dialog).OfType<Button>().Single(b => b.Text == "Sign in").PerformClick();
                // Expects exactly one text box in the whole dialog. Without an explicit code, it
                // fetches a fresh one from the sign-in page.
                All(dialog).OfType<TextBox>().Single().Text = code ?? SigninCode();
                All(dialog).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                // Returns null when the dialog did not close with OK, which is how the sign-in
                // test detects a refused code.
                return dialog.DialogResult == DialogResult.OK ? dialog.Value() : null;
            }
        }

        /// <summary>
        /// Returns the harness itself so that "new NorbefenHarness().Connect()" can sit in a using
        /// statement.
        /// </summary>
        public NorbefenHarness Connect(string connectionString = null)
        {
            connectionString = connectionString ?? SignIn();
            // A Windows Forms timer ticks only while messages are pumped. It therefore fires
            // inside the modal loop of any message box the plug-in shows during Connect, which
            // would otherwise block the test. The timer is disposed once Connect returns.
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                // closes the plug-in's message boxes, noting their captions
                timer.Tick += (s, e) =>
                {
                    // The modal forms are copied to a list first, because closing a form changes
                    // Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        MessageBoxes.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                Adapter.Connect(connectionString);
            }
            // Delivers the connection, account and position events queued during Connect before
            // the test reads Records.
            Host.PumpMessages();
            return this;
        }

        public ApplicationSideRecordData Order(string account, string symbol, OrderAction action, int quantity, string type, double? limit = null, string id = null)
        {
            // a new order carries no id, as the program's order ticket makes it
            var order = new ApplicationSideRecordData();
            // An id is set only when replacing or cancelling an existing order.
            if (id != null) order.Id = id;
            order["symbol"] = symbol; order["account"] = account; order["action"] = action; order["quantity"] = quantity;
            order["type"] = type; order["expiry"] = OrderExpiry.DayOrder;
            if (limit != null) order["limit-price"] = limit;
            return order;
        }

        /// <summary>Runs a place, replace or cancel and pumps until its completion comes back.</summary>
        public Completed Run(Action<OrderOperationCompletedEventHandler> call)
        {
            Completed completed = null;
            // The adapter calls this callback with the outcome. The result relies on one
            // PumpMessages delivering it; if it does not, Run returns null.
            call((d, error) => completed = new Completed(d.HasValue("id") ? d.Id : null, error));
            Host.PumpMessages();
            return completed;
        }

        /// <summary>
        /// Copies the matches under the lock, so callers can enumerate the result while new events
        /// arrive.
        /// </summary>
        public List<T> Records<T>() { lock (Events) return Events.OfType<T>().ToList(); }

        /// <summary>Pumps (bounded) until a record the host raised matches.</summary>
        public T WaitFor<T>(Func<T, bool> match, int millis = 5000)
        {
            // Polls every 50 ms until the deadline, pumping host messages before each look so that
            // newly raised events are recorded.
            for (DateTime end = DateTime.Now.AddMilliseconds(millis); ; Thread.Sleep(50))
            {
                Host.PumpMessages();
                T found = Records<T>().LastOrDefault(match);
                // Returns the most recent match. After the deadline it returns default(T), which
                // the tests treat as a failure; they use nullable or reference types so that "not
                // found" is null.
                if (found != null || DateTime.Now > end)
                    return found;
            }
        }
    }
}
