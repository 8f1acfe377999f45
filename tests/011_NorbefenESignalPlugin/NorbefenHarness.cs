using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using Stubs.Norbefen;

namespace Tests.Norbefen
{
    // Loads the built plug-in from its own output folder, beside its manifest, points its settings at a
    // NorbefenServer on a free loopback port, and records what the plug-in sends to its host.
    sealed class NorbefenHarness : IPluginHost, IDisposable
    {
        public readonly NorbefenServer Server = new NorbefenServer();
        public readonly Assembly PluginAssembly;
        public readonly IPlugin Plugin;
        public readonly List<IRecordData> Sent = new List<IRecordData>();
        public readonly List<string> MessageBoxes = new List<string>();

        public NorbefenHarness()
        {
            string testDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string config = Path.GetFileName(Path.GetDirectoryName(testDir));
            string root = Path.GetFullPath(Path.Combine(testDir, "..", "..", "..", ".."));
            string pluginDir = Path.Combine(root, "011_NorbefenESignalPlugin", "bin", config, "net48");
            PluginAssembly = Assembly.LoadFile(Path.Combine(pluginDir, "NorbefenESignalPlugin.dll"));
            var settings = (ApplicationSettingsBase)PluginAssembly.GetType("Norbefen.ESignal.Plugin.Properties.Settings")
                .GetProperty("Default").GetValue(null, null);
            settings["BaseUri"] = Server.BaseUri;
            settings["SigninUri"] = Server.SigninUri;
            Plugin = (IPlugin)Activator.CreateInstance(PluginAssembly.GetType("Norbefen.ESignal.Plugin.NorbefenPlugin"));
            Plugin.OnHostAttach(this);
        }

        public void Dispose()
        {
            Plugin.OnHostDetach();
            Server.Dispose();
        }

        /// <summary>What the browser shows on the sign-in page: the one-time code.</summary>
        public string SigninCode()
        {
            using (WebClient client = new WebClient())
                return client.DownloadString(Server.SigninUri + "client_id=x").Split(':').Last().Trim();
        }

        /// <summary>The sign-in flow on the connection-settings page: code entered, applied.</summary>
        public ConnectionSettings SignIn()
        {
            IConnectionSettingsPage page = Plugin.CreateConnectionSettingsPage();
            page.Form.Controls.OfType<TextBox>().Single().Text = SigninCode();
            return page.OnApply() ? page.Data : null;
        }

        public ConnectionSettings Settings(string accessToken, DateTime issuedAt)
        {
            var settings = (ConnectionSettings)Activator.CreateInstance(PluginAssembly.GetType("Norbefen.ESignal.Plugin.Extensions.NorbefenConnectionSettings"));
            dynamic d = settings;
            d.AccessToken = accessToken; d.IssuedAt = issuedAt; d.ExpiresIn = 3600L;
            return settings;
        }

        /// <summary>Runs the action; closes and records any message box it shows on this thread.</summary>
        public void ClosingMessageBoxes(Action action)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        lock (Sent) MessageBoxes.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
        }

        public OrderData NewOrder(string account, string symbol, OrderAction action, int quantity, StandardOrderType type, double? limit = null, string id = null)
        {
            var order = (OrderData)Activator.CreateInstance(PluginAssembly.GetType("Norbefen.ESignal.Plugin.Extensions.PluginOrderData"), id, symbol);
            order.Account = account; order.Action = action; order.TotalQuantity = quantity; order.Type = new OrderType(type); order.LimitPrice = limit;
            ((dynamic)order).Expiry = OrderExpiry.DayOrder;
            return order;
        }

        public Request Run(Action<IMethodRequest> call)
        {
            Request request = new Request();
            call(request);
            return request;
        }

        public List<T> Records<T>() { lock (Sent) return Sent.OfType<T>().ToList(); }

        /// <summary>Waits (bounded) until a record the plug-in sent matches.</summary>
        public T WaitFor<T>(Func<T, bool> match, int millis = 5000)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(millis); ; Thread.Sleep(50))
            {
                T found = Records<T>().LastOrDefault(match);
                if (found != null || DateTime.Now > end)
                    return found;
            }
        }

        public sealed class Request : IMethodRequest
        {
            public string OrderId, Error;
            public void Succeeded(string OrderId) { this.OrderId = OrderId; }
            public void Failed(string Error) { this.Error = Error; }
        }

        #region IPluginHost
        void Record(IRecordData data) { lock (Sent) Sent.Add(data); }
        public event SymbolEventHandler SymbolSubscribed, SymbolUnsubscribed, SymbolQuoteSubscribed, SymbolQuoteUnsubscribed,
            SymbolMarketDepthSubscribed, SymbolMarketDepthUnsubscribed;
        public event PumpMessagesEventHandler PumpMessages;
        public void SendSymbol(string OriginalSymbolId, SymbolData symbol) { Record(symbol); }
        public void SendQuote(QuoteData daily) { Record(daily); }
        public void SendMarketDepth(MarketDepthData marketDepth) { Record(marketDepth); }
        public void SendConnectionState(ConnectionStateData value) { Record(value); }
        public void SendMessage(MessageData value) { Record(value); }
        public void SendAccount(AccountData value) { Record(value); }
        public void EndAccountHistory() { }
        public void SendOrder(OrderData value) { Record(value); }
        public void EndOrderHistory() { }
        public void SendPosition(PositionData value) { Record(value); }
        public void EndPositionHistory() { }
        public void SendExecution(ExecutionData value) { Record(value); }
        public void EndExecutionHistory() { }
        public void SetCustomLogsDirectory(string Value) { }
        #endregion
    }
}
