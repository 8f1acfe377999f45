/*
 * Basic suit with two tests. One loads the add-in's meta-information through the host and logs it
 * as an HTML table; the other connects and disconnects once.
 */
using System;
using System.Diagnostics;

using MiroZa.quaviRel.Trading.Attributes;

namespace TradingAPITestRunner.Tests
{
    [TestSuitAttribute(DisplayName = "Basic Tests")]
    class BasePluginTestSuit
    {
        [TestAttribute("Loading & Unloading Test", @"
            <div class=summary>Loads and unloads the add-in, verifies its meta-information declaration.</div>
            <div class=requirements>In order to pass the test, add-in should have nothing but <b>IPlugin</b> interface implemented and all the meta-information to be correct.</div>")]
        public void LoadPluginInfoTest()
        {
            // Reads the add-in's meta-information through the host; this test makes no Connect
            // call.
            var info = BaseTestAction.Connection.Host.LoadPluginInfo();
            Trace.TraceInformation("Loaded.");

            // An empty entitlement bit would leave its table cell blank, so a non-breaking space
            // fills it; a set value is shown in quotes.
            string placeholder = string.IsNullOrEmpty(info.entitlementBit) ? "&nbsp;" : string.Format("'{0}'", info.entitlementBit);
            // Newlines are stripped from the template before formatting, so the whole table goes
            // out as a single trace line.
            Trace.TraceInformation(@"Add-in information: <br><br> <table border='1px'>
                    <tr>
                        <td>ID</td><td>{0}</td>
                    </tr>
                    <tr>
                        <td>Name</td><td>{1}</td>
                    </tr>
                    <tr>
                        <td>Entitlement Bit</td><td>{2}</td>
                    </tr>
                    <tr>
                        <td>Permanent Order IDs</td><td>{3}</td>
                    </tr>
                    <tr>
                        <td>Supports MMS</td><td>{4}</td>
                    </tr>
                    <tr>
                        <td>Supports Multileg Orders</td><td>{5}</td>
                    </tr>
                    <tr>
                        <td>Supports Data Streaming</td><td>{6}</td>
                    </tr>
                    <tr>
                        <td>Version</td><td>{7}</td>
                    </tr>
                </table> <br>".Replace("\n", string.Empty),
                info.id, info.name, placeholder, info.permanentOrderId,
                info.supportMms, info.supportMultilegOrders, info.dataStreamingSupported,
                info.version);

            // A missing entitlement bit or version only logs a warning; the test still passes.
            if (string.IsNullOrEmpty(info.entitlementBit))
                Trace.TraceInformation("<b>Warning: entitlement bit must be set in order the add-in to be accepted by quaviRel application.</b>");

            if (string.IsNullOrEmpty(info.version))
                Trace.TraceInformation("<b>Warning: add-in module must have product version set in order to be accepted by quaviRel application.</b>");
        }
        
		[TestAttribute("Connect & Disconnect Test", @"
            <div class=summary>Tests <b>Connect</b> and <b>Disconnect</b> methods.</div>
            <div class=requirements>In order to pass the test, add-in should have these two methods implemented and connection state provided appropriately.</div>")]
        public void ConnectDisconnectPluginTest()
        {
            // Connecting requires the Disconnected state first, and the pair leaves the connection
            // disconnected again.
            ConnectAndEnsure.Do();
            DisconnectAndEnsure.Do();
        }
    }
}
