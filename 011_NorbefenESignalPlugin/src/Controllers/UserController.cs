/*
 * Fetches the user's profile, orders with their option legs, positions and balances from the
 * brokerage web service and turns each XML reply into model objects. Each public method follows
 * the same path. A fresh WebClient gets the bearer token and XML headers from addStandardParams,
 * downloads one endpoint, decodes the bytes as UTF-8, parses them with LINQ to XML and walks the
 * account elements under the root. No state is shared between calls, so the methods can run in any
 * order and independently of each other. Any failure is rethrown as a plain Exception whose
 * message starts with a tag naming the method and carries the original message and stack trace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Norbefen.ESignal.Plugin.Common;
using Norbefen.ESignal.Plugin.Extensions;
using Norbefen.ESignal.Plugin.Models;

namespace Norbefen.ESignal.Plugin.Controllers
{
    public static class UserController
    {
        /// <summary>
        /// Returns the profile with one NorbefenAccount per account element. The name, id and every
        /// account field are required: when one is missing, Element returns null and reading .Value
        /// throws NullReferenceException, which the outer catch then wraps.
        /// </summary>
        public static NorbefenUserProfile GetUserProfile(NorbefenConnectionSettings settings)
        {
            string sUrl = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_USER_PROFILE;
            NorbefenUserProfile profile = null;
            try
            {
                // The using block disposes the client even when parsing throws. Because each
                // request builds its own client, headers never carry over from one call to the
                // next.
                using (WebClient client = new WebClient())
                {
                    // Headers must be in place before DownloadData. Without this call the request
                    // goes out with no Authorization header and no Accept header asking for the
                    // XML that the parser below expects.
                    addStandardParams(client, settings);

                    byte[] data;

                    try
                    {
                        data = client.DownloadData(sUrl);
                    }
                    catch (WebException wex)
                    {
                        
                        // Only network and HTTP failures land here. The user-facing text from
                        // processException becomes the message and the WebException is kept as
                        // InnerException; the outer catch then wraps this exception once more.
                        throw new Exception(processException(wex), wex);
                    }

                    // The reply is always decoded as UTF-8, whatever charset the response may
                    // declare.
                    string xml = Encoding.UTF8.GetString(data);

                    // XElement.Parse returns the root element, so Element and Elements below look
                    // only at its direct children. Malformed XML throws XmlException, which the
                    // outer catch wraps.
                    XElement doc = XElement.Parse(xml);

                    profile = new NorbefenUserProfile();
                    profile.FullName = doc.Element("name").Value;
                    profile.UserID = doc.Element("id").Value;

                    List<NorbefenAccount> accounts = new List<NorbefenAccount>();
                    // The list is attached before it is filled. The profile holds the same
                    // reference, so the accounts added in the loop show up in it.
                    profile.Accounts = accounts;
                    
                    // A reply with no account elements leaves Accounts as an empty list, not null.
                    IEnumerable<XElement> xmlAccounts = doc.Elements("account");

                    foreach (XElement xmlAccount in xmlAccounts)
                    {
                        NorbefenAccount account = new NorbefenAccount();
                        // Convert.ToInt32 parses with the current culture and throws
                        // OverflowException for values above 2147483647.
                        account.AccountNumber = Convert.ToInt32(xmlAccount.Element("account_number").Value);
                        account.AccountType = xmlAccount.Element("type").Value;
                        // Convert.ToBoolean accepts only true or false, in any letter case; a
                        // value such as 1 throws FormatException.
                        account.IsDayTrader = Convert.ToBoolean(xmlAccount.Element("day_trader").Value);
                        account.OptionLevel = Convert.ToInt32(xmlAccount.Element("option_level").Value);
                        account.Status = xmlAccount.Element("status").Value;
                        // Parsed with the current culture and kept in whatever DateTimeKind
                        // Convert returns. The order and position dates, by contrast, are shifted
                        // to UTC.
                        account.LastUpdated = Convert.ToDateTime(xmlAccount.Element("last_update_date").Value);
                        
                        accounts.Add(account);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message joins a method tag, the inner message and the stack trace. A failed
                // download therefore reports two layers of text: this prefix followed by the
                // processException wording.
                string message = "Norbefen AddIn ERROR (getUserProfile): " + ex.Message + " :: " + ex.StackTrace;

                throw new Exception(message, ex);
            }
            // Reached only on success, so a caller never receives a null profile.
            return profile;
        }

        /// <summary>
        /// Flattens every order of every account into one list and copies the owning account number
        /// onto each order. The id, type, symbol, side, quantity and status are required; all other
        /// fields are filled only when their element is present.
        /// </summary>
        public static List<NorbefenOrder> GetUserOrders(NorbefenConnectionSettings settings)
        {
            string sUrl = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_USER_ORDERS;
            // Starts empty, so a reply with no accounts, or with accounts that have no orders,
            // returns an empty list.
            List<NorbefenOrder> orders = new List<NorbefenOrder>();
            try
            {
                using (WebClient client = new WebClient())
                {
                    addStandardParams(client, settings);
                    byte[] data;
                    try
                    {
                        data = client.DownloadData(sUrl);

                    }
                    catch (WebException wex)
                    {
                        throw new Exception(processException(wex), wex);
                    }

                    string xml = Encoding.UTF8.GetString(data);
                    

                    XElement doc = XElement.Parse(xml);
                    // Only account elements directly under the root are read; any other children
                    // are ignored.
                    IEnumerable<XElement> xmlAccounts = doc.Elements("account");

                    foreach (XElement xmlAccount in xmlAccounts)
                    {
                        // Read as a 32-bit integer and then widened to long, so values beyond the
                        // Int32 range still throw OverflowException.
                        long accountNumber = Convert.ToInt32(xmlAccount.Element("account_number").Value);
                        // Each account must carry an orders element. If it is absent, Element
                        // returns null and the Elements call throws NullReferenceException, which
                        // fails the whole method instead of skipping that account.
                        XElement xmlOrders = xmlAccount.Element("orders");
                        IEnumerable<XElement> xmlOrdersList = xmlOrders.Elements("order");

                        foreach (XElement xmlOrder in xmlOrdersList)
                        {
                            NorbefenOrder order = new NorbefenOrder();
                            order.AccountNumber = accountNumber;
                            order.Id = Convert.ToInt32(xmlOrder.Element("id").Value);
                            order.OrderType = xmlOrder.Element("type").Value;
                            order.Symbol = xmlOrder.Element("symbol").Value;
                            order.Side = xmlOrder.Element("side").Value;
                            // Quantities may arrive as decimals, so they are first parsed as
                            // invariant-culture doubles. Convert.ToInt32 then rounds to the
                            // nearest integer with ties to even: 100.0 gives 100, 2.5 gives 2 and
                            // 3.5 gives 4.
                            order.Quantity = Convert.ToInt32(Convert.ToDouble(xmlOrder.Element("quantity").Value, CultureInfo.InvariantCulture));
                            order.Status = xmlOrder.Element("status").Value;

                            // From here on every element is optional; a missing one leaves the
                            // order's starting value in place.
                            if (xmlOrder.Element("duration") != null)
                            {
                                order.Duration = xmlOrder.Element("duration").Value;
                            }
                            if (xmlOrder.Element("price") != null)
                            {
                                // Prices are parsed with the invariant culture, so a decimal point
                                // reads the same on machines whose culture uses a comma.
                                order.Price = Convert.ToDouble(xmlOrder.Element("price").Value, CultureInfo.InvariantCulture);
                            }
                            if (xmlOrder.Element("avg_fill_price") != null)
                            {
                                order.AverageFillPrice = Convert.ToDouble(xmlOrder.Element("avg_fill_price").Value, CultureInfo.InvariantCulture);
                            }
                            if (xmlOrder.Element("exec_quantity") != null)
                            {
                                order.QuantityExecuted = Convert.ToInt32(Convert.ToDouble(xmlOrder.Element("exec_quantity").Value, CultureInfo.InvariantCulture));
                            }
                            if (xmlOrder.Element("last_fill_price") != null)
                            {
                                order.PriceLast = Convert.ToDouble(xmlOrder.Element("last_fill_price").Value, CultureInfo.InvariantCulture);
                            }
                            if (xmlOrder.Element("last_fill_quantity") != null)
                            {
                                order.QuantityLast = Convert.ToInt32(Convert.ToDouble(xmlOrder.Element("last_fill_quantity").Value, CultureInfo.InvariantCulture));
                            }
                            if (xmlOrder.Element("remaining_quantity") != null)
                            {
                                order.QuantityRemaining = Convert.ToInt32(Convert.ToDouble(xmlOrder.Element("remaining_quantity").Value, CultureInfo.InvariantCulture));
                            }
                            if (xmlOrder.Element("stop_price") != null)
                            {
                                order.StopPrice = Convert.ToDouble(xmlOrder.Element("stop_price").Value, CultureInfo.InvariantCulture);
                            }
                            if (xmlOrder.Element("strategy") != null)
                            {
                                order.Strategy = xmlOrder.Element("strategy").Value;
                            }
                            if (xmlOrder.Element("class") != null)
                            {
                                order.OrderClass = xmlOrder.Element("class").Value;
                            }
                            if (xmlOrder.Element("num_legs") != null)
                            {
                                // num_legs is parsed as an integer string, so a decimal form such
                                // as 2.0 throws FormatException, unlike the quantity fields above.
                                order.NumberOfLegs = Convert.ToInt32(xmlOrder.Element("num_legs").Value);
                            }
                            if (xmlOrder.Element("option_symbol") != null)
                            {
                                order.OptionSymbol = xmlOrder.Element("option_symbol").Value;
                            }
                            if (xmlOrder.Element("create_date") != null)
                            {
                                // Convert.ToDateTime uses the current culture. ToUniversalTime
                                // treats an unspecified time as local and shifts it to UTC, and
                                // CreatedDate receives the same UTC value.
                                order.OrderTime = Convert.ToDateTime(xmlOrder.Element("create_date").Value).ToUniversalTime();
                                order.CreatedDate = order.OrderTime;
                            }
                            if (xmlOrder.Element("transaction_date") != null)
                            {
                                // Handled like create_date: parsed with the current culture, then
                                // converted to UTC.
                                order.TransactionDate = Convert.ToDateTime(xmlOrder.Element("transaction_date").Value).ToUniversalTime();
                            }

                            // A fresh list is created for each order, so legs never leak from one
                            // order into the next.
                            List<OptionLeg> legs = new List<OptionLeg>();

                            // Every leg field is optional, so a leg element with no children still
                            // adds an OptionLeg holding default values.
                            foreach (XElement xmlLeg  in xmlOrder.Elements("leg"))
                            {
                                OptionLeg leg = new OptionLeg();
                                if (xmlLeg.Element("type") != null)
                                {
                                    leg.OptionType = xmlLeg.Element("type").Value;
                                }
                                if (xmlLeg.Element("symbol") != null)
                                {
                                    leg.PrimarySymbol = xmlLeg.Element("symbol").Value;
                                }
                                if (xmlLeg.Element("side") != null)
                                {
                                    leg.Side = xmlLeg.Element("side").Value;
                                }
                                if (xmlLeg.Element("quantity") != null)
                                {
                                    leg.Quantity = Convert.ToInt32(Convert.ToDouble(xmlLeg.Element("quantity").Value, CultureInfo.InvariantCulture));
                                }
                                if (xmlLeg.Element("status") != null)
                                {
                                    leg.Status = xmlLeg.Element("status").Value;
                                }
                                if (xmlLeg.Element("duration") != null)
                                {
                                    leg.Duration = xmlLeg.Element("duration").Value;
                                }
                                if (xmlLeg.Element("price") != null)
                                {
                                    leg.Price = Convert.ToDouble(xmlLeg.Element("price").Value, CultureInfo.InvariantCulture);
                                }
                                if (xmlLeg.Element("avg_fill_price") != null)
                                {
                                    leg.AverageFillPrice = Convert.ToDouble(xmlLeg.Element("avg_fill_price").Value, CultureInfo.InvariantCulture);
                                }
                                if (xmlLeg.Element("exec_quantity") != null)
                                {
                                    leg.QuantityExecuted = Convert.ToInt32(Convert.ToDouble(xmlLeg.Element("exec_quantity").Value, CultureInfo.InvariantCulture));
                                }
                                if (xmlLeg.Element("last_fill_price") != null)
                                {
                                    leg.PriceLast = Convert.ToDouble(xmlLeg.Element("last_fill_price").Value, CultureInfo.InvariantCulture);
                                }
                                if (xmlLeg.Element("last_fill_quantity") != null)
                                {
                                    leg.QuantityLast = Convert.ToInt32(Convert.ToDouble(xmlLeg.Element("last_fill_quantity").Value, CultureInfo.InvariantCulture));
                                }
                                if (xmlLeg.Element("remaining_quantity") != null)
                                {
                                    leg.QuantityRemaining = Convert.ToInt32(Convert.ToDouble(xmlLeg.Element("remaining_quantity").Value, CultureInfo.InvariantCulture));
                                }
                                if (xmlLeg.Element("stop_price") != null)
                                {
                                    leg.StopPrice = Convert.ToDouble(xmlLeg.Element("stop_price").Value, CultureInfo.InvariantCulture);
                                }
                                if (xmlLeg.Element("num_legs") != null)
                                {
                                    leg.NumberOfLegs = Convert.ToInt32(xmlLeg.Element("num_legs").Value);
                                }
                                if (xmlLeg.Element("option_symbol") != null)
                                {
                                    leg.OptionSymbol = xmlLeg.Element("option_symbol").Value;
                                }

                                legs.Add(leg);
                            }

                            // OptionLegs is set only when at least one leg exists; otherwise the
                            // order keeps whatever value it starts with.
                            if (legs != null && legs.Count > 0)
                            {
                                order.OptionLegs = legs;
                            }

                            // Orders are appended in document order: account by account, and
                            // within each account in the order listed.
                            orders.Add(order);

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Same wrapping as in GetUserProfile, but tagged GetUserOrders so the failing
                // endpoint can be told apart.
                string message = "Norbefen AddIn ERROR (GetUserOrders): " + ex.Message + " :: " + ex.StackTrace;

                throw new Exception(message, ex);
            }
            // Returned only when every account parsed successfully; any failure discards the
            // orders collected so far.
            return orders;
        }

        /// <summary>
        /// Flattens the positions of every account into one list, tagging each with its account
        /// number. Unlike orders, every position field is optional.
        /// </summary>
        public static List<NorbefenPosition> GetUserPositions(NorbefenConnectionSettings settings)
        {
            string sUrl = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_USER_POSITIONS;
            List<NorbefenPosition> positions = new List<NorbefenPosition>();
            try
            {
                using (WebClient client = new WebClient())
                {
                    addStandardParams(client, settings);
                    byte[] data;
                    try
                    {
                        data = client.DownloadData(sUrl);
                    }
                    catch (WebException wex)
                    {
                        throw new Exception(processException(wex), wex);
                    }

                    string xml = Encoding.UTF8.GetString(data);

                    XElement doc = XElement.Parse(xml);
                    IEnumerable<XElement> xmlAccounts = doc.Elements("account");

                    foreach (XElement xmlAccount in xmlAccounts)
                    {
                        long accountNumber = Convert.ToInt32(xmlAccount.Element("account_number").Value);
                        // As with orders, an account without a positions element throws
                        // NullReferenceException and aborts the whole call.
                        XElement xmlPositions = xmlAccount.Element("positions");
                        IEnumerable<XElement> xmlPositionsList = xmlPositions.Elements("position");

                        foreach (XElement xmlPositon in xmlPositionsList)
                        {
                            NorbefenPosition position = new NorbefenPosition();
                            position.AccountNumber = accountNumber;
                            
                            // Without an id element, Id keeps its default, and PluginPositionData
                            // later uses that value as the platform's position id.
                            if (xmlPositon.Element("id") != null)
                            {
                                position.Id = Convert.ToInt32(xmlPositon.Element("id").Value);
                            }
                            if (xmlPositon.Element("cost_basis") != null)
                            {
                                position.CostBasis = Convert.ToDouble(xmlPositon.Element("cost_basis").Value, CultureInfo.InvariantCulture);
                            }
                            if (xmlPositon.Element("quantity") != null)
                            {
                                // Rounded to a whole number with ties to even, so 0.5 becomes 0. A
                                // zero quantity makes the average price computed in
                                // PluginPositionData come out as infinity or NaN.
                                position.Quantity = Convert.ToInt32(Convert.ToDouble(xmlPositon.Element("quantity").Value, CultureInfo.InvariantCulture));
                            }
                            if (xmlPositon.Element("symbol") != null)
                            {
                                position.Symbol = xmlPositon.Element("symbol").Value;
                            }
                            if (xmlPositon.Element("date_acquired") != null)
                            {
                                // Shifted to UTC like the order dates.
                                position.DateAcquired = Convert.ToDateTime(xmlPositon.Element("date_acquired").Value).ToUniversalTime();
                            }
                           
                            positions.Add(position);

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Norbefen AddIn ERROR (GetUserPositions): " + ex.Message + " :: " + ex.StackTrace;

                throw new Exception(message, ex);
            }
            // Partial results are never returned; an error anywhere in the reply discards the
            // whole list.
            return positions;
        }

        /// <summary>
        /// Builds one balance per account element. The shared totals are required, while the cash,
        /// margin and pdt sections are read only when present.
        /// </summary>
        public static List<NorbefenBalance> GetUserBalances(NorbefenConnectionSettings settings)
        {
            string sUrl = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_USER_BALANCES;
            List<NorbefenBalance> balances = new List<NorbefenBalance>();
            try
            {
                using (WebClient client = new WebClient())
                {
                    addStandardParams(client, settings);
                    // Unlike the other methods, a WebException here does not get the
                    // processException wording; it goes straight to the outer catch and carries
                    // only the method prefix.
                    byte[] data = client.DownloadData(sUrl);
                    string xml = Encoding.UTF8.GetString(data);

                    XElement doc = XElement.Parse(xml);
                    IEnumerable<XElement> xmlAccounts = doc.Elements("account");

                    foreach (XElement xmlAccount in xmlAccounts)
                    {
                        long accountNumber = Convert.ToInt32(xmlAccount.Element("account_number").Value);
                        // Every account must have a balances element containing all the common
                        // fields below; a missing one throws NullReferenceException when .Value is
                        // read.
                        XElement xmlBalance = xmlAccount.Element("balances"); 
                        
                        NorbefenBalance balance = new NorbefenBalance();
                        balance.AccountNumber = accountNumber;
                        // AccountType decides which buying power PluginAccountData reports,
                        // matched against margin, cash and pdt.
                        balance.AccountType = xmlBalance.Element("account_type").Value;
                        balance.ClosedProfitAndLoss = Convert.ToDouble(xmlBalance.Element("close_pl").Value, CultureInfo.InvariantCulture);
                        balance.CurrentOptionRequirement = Convert.ToDouble(xmlBalance.Element("current_requirement").Value, CultureInfo.InvariantCulture);
                        balance.EquityValue = Convert.ToDouble(xmlBalance.Element("equity").Value, CultureInfo.InvariantCulture);
                        balance.LongMarketValue = Convert.ToDouble(xmlBalance.Element("long_market_value").Value, CultureInfo.InvariantCulture);
                        balance.MarketValue = Convert.ToDouble(xmlBalance.Element("market_value").Value, CultureInfo.InvariantCulture);
                        balance.OpenProfitAndLoss = Convert.ToDouble(xmlBalance.Element("open_pl").Value, CultureInfo.InvariantCulture);
                        balance.OptionLongValue = Convert.ToDouble(xmlBalance.Element("option_long_value").Value, CultureInfo.InvariantCulture);
                        balance.OptionRequirement = Convert.ToDouble(xmlBalance.Element("option_requirement").Value, CultureInfo.InvariantCulture);
                        balance.OptionShortValue = Convert.ToDouble(xmlBalance.Element("option_short_value").Value, CultureInfo.InvariantCulture);
                        balance.ShortMarketValue = Convert.ToDouble(xmlBalance.Element("short_market_value").Value, CultureInfo.InvariantCulture);
                        balance.StockLongValue = Convert.ToDouble(xmlBalance.Element("stock_long_value").Value, CultureInfo.InvariantCulture);
                        balance.TotalEquity = Convert.ToDouble(xmlBalance.Element("total_equity").Value, CultureInfo.InvariantCulture);
                        balance.UnclearedFunds = Convert.ToDouble(xmlBalance.Element("uncleared_funds").Value, CultureInfo.InvariantCulture);
                        balance.TotalCash = Convert.ToDouble(xmlBalance.Element("total_cash").Value, CultureInfo.InvariantCulture);                       
  
                        XElement element;

                        //--> Get cash account specific balances
                        element = xmlBalance.Element("cash");
                        // The cash section supplies CashAvailable, which PluginAccountData uses as
                        // the stock buying power for cash accounts.
                        if (element != null)
                        {
                            if (element.Element("cash_available") != null)
                            {
                                balance.CashAvailable = Convert.ToDouble(element.Element("cash_available").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("prev_day_cash_available") != null)
                            {
                                balance.PrevDayCashAvailable = Convert.ToDouble(element.Element("prev_day_cash_available").Value, CultureInfo.InvariantCulture);
                            }
                        }

                        //--> Get Margin account specific balances
                        element = xmlBalance.Element("margin");
                        // The margin and pdt sections set several of the same fields. The pdt
                        // section is read afterwards, so when both are present its values replace
                        // the margin ones.
                        if (element != null)
                        {
                            if (element.Element("fed_call") != null)
                            {
                                // fed_call, maintenance_call, sweep and the other integer fields
                                // are parsed with Convert.ToInt32 from strings, so a decimal form
                                // such as 0.0 throws FormatException.
                                balance.FedCall = Convert.ToInt32(element.Element("fed_call").Value);
                            }
                            if (element.Element("maintenance_call") != null)
                            {
                                balance.MaintenanceCall = Convert.ToInt32(element.Element("maintenance_call").Value);
                            }
                            if (element.Element("option_buying_power") != null)
                            {
                                balance.OptionBuyingPower = Convert.ToDouble(element.Element("option_buying_power").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("stock_buying_power") != null)
                            {
                                balance.StockBuyingPower = Convert.ToDouble(element.Element("stock_buying_power").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("stock_short_value") != null)
                            {
                                balance.StockShortValue = Convert.ToDouble(element.Element("stock_short_value").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("sweep") != null)
                            {
                                balance.Sweep = Convert.ToInt32(element.Element("sweep").Value);
                            }
                        }
                        
                        //--> Get PDT account specific balances
                        element = xmlBalance.Element("pdt");
                        if (element != null)
                        {
                            if (element.Element("day_trade_buying_power") != null)
                            {
                                balance.PDTBuyingPower = Convert.ToDouble(element.Element("day_trade_buying_power").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("fed_call") != null)
                            {
                                balance.FedCall = Convert.ToInt32(element.Element("fed_call").Value);
                            }
                            if (element.Element("maintenance_call") != null)
                            {
                                balance.MaintenanceCall = Convert.ToInt32(element.Element("maintenance_call").Value);
                            }
                            if (element.Element("maintenance_call_previous") != null)
                            {
                                balance.PreviousMaintenanceCall = Convert.ToInt32(element.Element("maintenance_call_previous").Value);
                            }
                            // Both day_trade_buying_power and buying_power write PDTBuyingPower.
                            // buying_power is used only when day_trade_buying_power is absent:
                            // values of 5000 and 2500 leave 5000.
                            if (element.Element("buying_power") != null && element.Element("day_trade_buying_power") == null)
                            {
                                balance.PDTBuyingPower = Convert.ToDouble(element.Element("buying_power").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("sma") != null)
                            {
                                balance.SMA = Convert.ToDouble(element.Element("sma").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("sma_change") != null)
                            {
                                balance.SMAChange = Convert.ToDouble(element.Element("sma_change").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("sma_or_call_previous") != null)
                            {
                                balance.SMACallPrevious = Convert.ToInt32(element.Element("sma_or_call_previous").Value);
                            }
                            if (element.Element("option_buying_power") != null)
                            {
                                balance.OptionBuyingPower = Convert.ToDouble(element.Element("option_buying_power").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("stock_buying_power") != null)
                            {
                                balance.StockBuyingPower = Convert.ToDouble(element.Element("stock_buying_power").Value, CultureInfo.InvariantCulture);
                            }
                            if (element.Element("stock_short_value") != null)
                            {
                                balance.StockShortValue = Convert.ToDouble(element.Element("stock_short_value").Value, CultureInfo.InvariantCulture);
                            }
                        }

                        // Added even when none of the optional sections exist, so each account
                        // element yields exactly one balance.
                        balances.Add(balance);

                        

                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Norbefen AddIn ERROR (GetUserBalances): " + ex.Message + " :: " + ex.StackTrace;

                throw new Exception(message, ex);
            }
            return balances;
        }
        /// <summary>
        /// Adds the Accept, Content-Type and bearer Authorization headers to the given client and
        /// must run before the download. settings must not be null, because AccessToken is read
        /// without a check.
        /// </summary>
        private static void addStandardParams(WebClient client, NorbefenConnectionSettings settings)
        {
            string authString = "Bearer " + settings.AccessToken;

            client.Headers.Add(HttpRequestHeader.Accept, "application/xml");
            client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            client.Headers.Add(HttpRequestHeader.Authorization, authString);
        }

        /// <summary>
        /// Builds the user-facing text for network errors: a fixed notice that the application
        /// remains usable, followed by the exception message with its stack trace appended
        /// directly, without a separator.
        /// </summary>
        private static string processException(WebException wex)
        {
            return "Error occured refreshing account data. However you can continue to use the application normally.\n" +
                wex.Message + wex.StackTrace;
        }

    }
}
