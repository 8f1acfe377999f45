/*
 * Drives the plug-in through HostedPlugin and checks the connection states, messages and records
 * it raises for a good login, two refused logins, settings lacking a port, a second login with the
 * same user, and the settings page. Each test calls the plug-in and then waits with PumpUntil,
 * which pumps the host's messages, before it reads HostedPlugin's lists.
 */
using MiroZa.quaviRel.Trading;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.GartaVia
{
    /// <summary>
    /// The shared collection name keeps these tests from running in parallel with the other
    /// GartaVia test classes.
    /// </summary>
    [Collection("GartaVia")]
    public class ConnectionTests
    {
        [Fact]
        public void AGoodLoginConnectsWithTheAccountHistoryAndDisconnects()
        {
            using (var hosted = new HostedPlugin())
            {
                hosted.Connect("demo", "demo");

                // Contains rather than Last, so a state raised after Connected does not break the
                // wait.
                Assert.True(hosted.PumpUntil(() => hosted.States.Contains(ConnectionState.Connected)));
                // Record fields are indexed by name, and the balance is unboxed as a double, so
                // any other boxed type would throw InvalidCastException here.
                Assert.Contains(hosted.Accounts, a => a.Id == "DEMO-1" && (double)a["balance"] > 0);
                // Position ids join account and contract with a slash, as in DEMO-1/ESZ6.
                Assert.Contains(hosted.Positions, p => p.Id == "DEMO-1/ESZ6");

                hosted.Plugin.Disconnect();
                // Last rather than Contains: the wait ends only once Disconnected is the newest
                // state raised.
                Assert.True(hosted.PumpUntil(() => hosted.States.Last() == ConnectionState.Disconnected));
                // A normal session raises no message event at all.
                Assert.Empty(hosted.Messages);
            }
        }

        [Theory]
        [InlineData("demo", "wrong", "Invalid user or password")]
        [InlineData("olduser", "olduser", "Password expired")]
        public void AFailedLoginSendsItsReasonAndDisconnects(string login, string password, string message)
        {
            using (var hosted = new HostedPlugin())
            {
                hosted.Connect(login, password);

                // List.Contains compares whole strings, so the message text must equal the
                // expected reason exactly.
                Assert.True(hosted.PumpUntil(() => hosted.Messages.Contains(message)));
                // LastOrDefault keeps the condition from throwing while no state has been raised
                // yet.
                Assert.True(hosted.PumpUntil(() => hosted.States.LastOrDefault() == ConnectionState.Disconnected));
                // A refused login must not pass through Connected, not even briefly.
                Assert.DoesNotContain(ConnectionState.Connected, hosted.States);
            }
        }

        [Fact]
        public void SettingsWithoutAPortAreRefusedBeforeAnyLogin()
        {
            using (var hosted = new HostedPlugin())
            {
                // Calls the plug-in directly rather than through HostedPlugin.Connect, so the
                // connection string can leave out Port.
                hosted.Plugin.Connect("Login=\"demo\" Password=\"demo\" Server=\"127.0.0.1\"");

                Assert.True(hosted.PumpUntil(() => hosted.Messages.Contains("Invalid connection settings")));
                // Last throws on an empty list, so this also requires that at least one state was
                // raised.
                Assert.Equal(ConnectionState.Disconnected, hosted.States.Last());
            }
        }

        [Fact]
        public void ALoginElsewhereDisconnectsTheFirstSessionWithAMessage()
        {
            using (var first = new HostedPlugin())
            using (var second = new HostedPlugin())
            {
                // The first session is connected before the second logs in with the same
                // credentials, and the first is then expected to end by itself.
                first.Connect("demo", "demo");
                Assert.True(first.PumpUntil(() => first.States.Contains(ConnectionState.Connected)));

                second.Connect("demo", "demo");
                Assert.True(second.PumpUntil(() => second.States.Contains(ConnectionState.Connected)));

                Assert.True(first.PumpUntil(() => first.States.Last() == ConnectionState.Disconnected));
                Assert.Contains("The user logged in from another place", first.Messages);
            }
        }
    

        [Fact]
        public void TheSettingsPageEditsTheConnectionStringAndKeepsOnlyValidSettings()
        {
            // The host builds the page from a connection string, and its text boxes hold login,
            // password, server and port in that order, as the next assertion fixes.
            using (var hosted = new HostedPlugin())
            using (var dialog = hosted.Host.CreateConnectionSettingsPropertyPage("Login=\"demo\" Password=\"demo\" Server=\"127.0.0.1\" Port=\"49000\""))
            {
                dialog.Show();
                // Controls walks the whole control tree, so text boxes nested in containers are
                // found, in depth-first order.
                var boxes = Controls(dialog).OfType<TextBox>().ToArray();
                Assert.Equal(new[] { "demo", "demo", "127.0.0.1", "49000" }, boxes.Select(b => b.Text));

                boxes[0].Text = "trader";
                // A port that is not a number makes the accept button leave DialogResult at
                // something other than OK.
                boxes[3].Text = "none";
                ((Button)dialog.AcceptButton).PerformClick();
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);

                boxes[3].Text = "49001";
                ((Button)dialog.AcceptButton).PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                // Value returns the rebuilt connection string, which carries the edited login and
                // port.
                Assert.Contains("Login=\"trader\"", dialog.Value());
                Assert.Contains("Port=\"49001\"", dialog.Value());
            }
        }

        static IEnumerable<Control> Controls(Control parent)
        {
            // Depth-first with each parent before its children: every control is yielded, followed
            // by everything under it through the recursive call.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }
    }
}
