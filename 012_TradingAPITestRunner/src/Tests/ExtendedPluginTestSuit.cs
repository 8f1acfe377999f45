/*
 * Complex suit that drives the plug-in's order ticket through GetDomains and queries symbol
 * information for every configured test symbol. Each domain reply is logged. Follow-up requests
 * are built from the first value of every non-empty domain, then varied one field at a time. Both
 * tests connect first and disconnect last, so an exception midway skips the disconnect.
 */
using System;
using System.Linq;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using System.Diagnostics;

namespace TradingAPITestRunner.Tests
{
    [TestSuit(DisplayName = "Complex Logic Tests")]
    class ExtendedPluginTestSuit
    {
        static int GetNumberOfDomains(Trading.DomainsAndReadonly Data)
        {
            // Counts only fields whose domain has at least one value.
            return Data.GetFields().Count(Field => Data.GetDomain(Field).Length > 0);
        }

        static void PrintDomains(Trading.DomainsAndReadonly data)
        {
            foreach (string field in data.GetFields())
            {
                object[] values = data.GetDomain(field);
                if (values.Length > 0)
                    Trace.TraceInformation("Control '{0}' -> Read-only: {1}, Values: {2}.",
                            field,
                            data.GetReadonly(field),
                            string.Join(", ", values.Select(Value => string.Format("'{0}'", Value.ToString()))));
            }
        }

        /// <summary>
        /// Builds a request with each field set to its first domain value, leaving out any field
        /// whose domain is empty. For a 'type' domain of A and B, the request gets A.
        /// </summary>
        Trading.ApplicationSideRecordData ConvertToRecordData(Trading.DomainsAndReadonly data)
        {
            var result = new Trading.ApplicationSideRecordData();

            foreach (string field in data.GetFields())
            {
                object[] values = data.GetDomain(field);
                if (values.Length > 0)
                    result[field] = values.First();
            }

            return result;
        }

        Trading.DomainsAndReadonly RequestDomainsAndPrintResult(Trading.ApplicationSideRecordData data)
        {
            // Each call goes to the live plug-in, so a connection must already be established.
            Trading.DomainsAndReadonly result = BaseTestAction.Connection.Plugin.GetDomains(data, true);
            Trace.TraceInformation("Got response with {0} values.", GetNumberOfDomains(result));
            PrintDomains(result);
            return result;
        }

        static string FirstTestSymbol()
        {
            // First() throws on an empty symbol list, which OrderTicketFunctionalityTest checks
            // for up front.
            return BaseTestAction.TestConfig.Symbols.First().UserInput.OriginalUserInput;
        }

        [TestAttribute("Order Ticket Functionality Test", @"
            <div class=summary>Tests <b>UpdateControls</b> implementation.</div>
            <div class=requirements>In order to pass the test, add-in should have UpdateControls method implemented and functional.</div>")]
        public void OrderTicketFunctionalityTest()
        {
            if (BaseTestAction.TestConfig.Symbols.Length == 0)
                throw new InvalidOperationException("This test requires a list of test symbols to be defined.");

            ConnectAndEnsure.Do();

            Trace.TraceInformation("Fetching initial values...");
            // An empty record asks for the initial ticket, whose domains seed every later request.
            var orderTicket = RequestDomainsAndPrintResult(new Trading.ApplicationSideRecordData());

            var request = ConvertToRecordData(orderTicket);
            request["symbol"] = FirstTestSymbol();

            Trace.TraceInformation("Requesting update with default values and symbol '{0}'...", request["symbol"]);
            RequestDomainsAndPrintResult(request);

            // Both cycles take their values from the initial reply, not from replies to later
            // requests.
            if (orderTicket.HasDomain("type"))
            {
                object[] typeValues = orderTicket.GetDomain("type");

                Trace.TraceInformation("Cycling through order types...");
                // Rebuilt from the initial defaults so earlier changes don't carry over. Within
                // the loop only symbol and type change, so two type values send two requests.
                request = ConvertToRecordData(orderTicket);
                foreach (object value in typeValues)
                {
                    request["symbol"] = FirstTestSymbol();
                    request["type"] = value;
                    Trace.TraceInformation("Requesting update with order type '{0}' and symbol '{1}'...", value, request["symbol"]);
                    RequestDomainsAndPrintResult(request);
                }
            }

            if (orderTicket.HasDomain("account"))
            {
                object[] accountValues = orderTicket.GetDomain("account");

                Trace.TraceInformation("Cycling through accounts...");
                // Same scheme for accounts, starting again from the defaults so the type cycle's
                // last value is dropped.
                request = ConvertToRecordData(orderTicket);
                foreach (object value in accountValues)
                {
                    request["symbol"] = FirstTestSymbol();
                    request["account"] = value;
                    Trace.TraceInformation("Requesting update with account '{0}' and symbol '{1}'...", value, request["symbol"]);
                    RequestDomainsAndPrintResult(request);
                }
            }

            DisconnectAndEnsure.Do();
        }

        [TestAttribute("Symbol Information Query Test", @"
            <div class=summary>Requests symbols listed in Test Configuration Symbols property.</div>
            <div class=requirements>In order to pass the test, add-in should successfully provide information for each of the symbols.</div>")]
        public void SymbolInfoTest()
        {
            ConnectAndEnsure.Do();
            // With no symbols configured, this only connects and disconnects.
            foreach (TestSymbol symbol in BaseTestAction.TestConfig.Symbols)
                QuerySymbolInformationAndEnsure.Do(symbol);
            DisconnectAndEnsure.Do();
        }
    }
}
