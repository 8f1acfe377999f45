/*
 * Loads the plug-in through ManagedPluginHost from 009_PrivaRex's output folder and records
 * account ids, connection states and symbol records into one list, in arrival order. Each test
 * calls the adapter, pumps its messages once and then inspects the list. Tests run through
 * StandIn.Run, which executes them in the fixture's domain.
 */
using System.Collections.Generic;
using System.IO;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Xunit;

namespace Tests.PrivaRex
{
    /// <summary>The plug-in as the program runs it: loaded by the host from 009's output directory.</summary>
    [Collection("PrivaRex")]
    public class PluginTests
    {
        readonly StandIn standIn;

        public PluginTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        internal static EldarelPluginAdapter Load(List<object> received)
        {
            // TrimEnd drops a trailing separator so Name is the last folder. Four Parents up
            // reaches the folder that holds 009_PrivaRex, and the last two folder names are reused
            // below it, for example Debug and net48.
            var bin = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            var pluginDirectory = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "009_PrivaRex", "bin", bin.Parent.Name, bin.Name);
            var adapter = (EldarelPluginAdapter)new global::ManagedPluginHost.ManagedPluginHost(pluginDirectory).LoadPlugin();
            // All three kinds of event go into one list, so a test checks both what arrived and in
            // which order.
            adapter.OnAccountDataEventHandler += account => received.Add(account.Id);
            adapter.OnConnectionStateEventHandler += state => received.Add(state);
            adapter.OnSymbolDataEventHandler += symbol => received.Add(symbol);
            return adapter;
        }

        static SymbolData Subscribe(string symbolId)
        {
            var received = new List<object>();
            var adapter = Load(received);
            adapter.SubscribeSymbol(symbolId);
            // One pump has to deliver the symbol: Single fails on zero or several entries, and
            // IsType fails on anything but SymbolData.
            adapter.PumpMessages();
            return Assert.IsType<SymbolData>(Assert.Single(received));
        }

        [Fact]
        public void ConnectSendsTheDemoAccountAndEndsHistory() => standIn.Run(() =>
        {
            var received = new List<object>();
            var adapter = Load(received);

            adapter.Connect("");
            adapter.PumpMessages();

            // Even with an empty connection string, the account id arrives first and then the
            // Connected state.
            Assert.Equal(new object[] { "Demo USD Account", ConnectionState.Connected }, received);
        });

        [Fact]
        public void SubscribedSymbolGetsItsDataFromTheService() => standIn.Run(() =>
        {
            var symbol = Subscribe("ESZ24");

            Assert.True(symbol.Valid);
            Assert.Equal("E-MINI S&P 500 DEC 2024", symbol.Description);
            Assert.Equal("CME", symbol.Exchange);
            Assert.Equal(SymbolType.Future, symbol.Type);
            Assert.Equal(4, symbol.PriceScale);
            Assert.Equal(50, symbol.PointValue);
        });

        [Fact]
        public void SymbolTheServiceDoesNotKnowIsSentInvalid() => standIn.Run(() =>
        {
            // An id the service does not know still produces a record, marked invalid.
            Assert.False(Subscribe("ZZZ99").Valid);
        });
    }
}
