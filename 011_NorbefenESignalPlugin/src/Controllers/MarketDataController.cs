/*
 * Fetches quotes from the Norbefen web API and maps the XML reply into NorbefenQuote objects.
 * GetQuoteForSymbol wraps one symbol in a list and defers to GetQuotesForSymbols. That method
 * posts the comma-joined symbols as a form field, with headers from addStandardParams, then reads
 * each quote element field by field. Missing elements leave their properties at default values,
 * dates arrive as milliseconds since the Unix epoch, and an exception ends parsing and returns the
 * quotes built so far.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Norbefen.ESignal.Plugin.Common;
using Norbefen.ESignal.Plugin.Extensions;
using Norbefen.ESignal.Plugin.Models;

namespace Norbefen.ESignal.Plugin.Controllers
{
    public static class MarketDataController
    {
        #region Public Methods

        /// <summary>
        /// Get quote for one symbol from Norbefen
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="settings"></param>
        /// <returns>Quote</returns>
        public static NorbefenQuote GetQuoteForSymbol(string symbol, NorbefenConnectionSettings settings)
        {
            // Returns the first quote of the reply, or null when the list is empty, which also
            // happens when GetQuotesForSymbols swallowed an error.
            List<string> symbols = new List<string>() { symbol };

            List<NorbefenQuote> quotes = GetQuotesForSymbols(symbols, settings);
            if (quotes != null && quotes.Count > 0)
                return quotes.ElementAt(0);
            else
                return null;
        }


        /// <summary>
        /// Get quotes from norbefen for list of symbols
        /// </summary>
        /// <param name="symbols"></param>
        /// <param name="settings"></param>
        /// <returns>List of Quotes</returns>
        public static List<NorbefenQuote> GetQuotesForSymbols(List<String> symbols, NorbefenConnectionSettings settings)
        {
            // The endpoint is built by joining two constants, and the same URL serves any number
            // of symbols.
            string URL = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_QUOTES;

            List<NorbefenQuote> quotes = new List<NorbefenQuote>();

            try
            {

                // Create a WebClient (browser request object). 
                using (WebClient client = new WebClient())
                {
                    // Add the standard web request objects
                    addStandardParams(client, settings);

                    // Send the Quotes request to the API via POST.
                    // The symbols are sent as form values, so use UploadValues instead of UploadString here.
                    NameValueCollection nvc = new NameValueCollection();
                    // All symbols go into one field, so MSFT and AAPL give the value "MSFT,AAPL";
                    // an empty list sends an empty value.
                    nvc.Add("symbols", string.Join(",", symbols));

                    // UploadValues form-encodes the collection and blocks until the whole reply
                    // arrives. An HTTP error throws WebException, which the outer catch swallows,
                    // leaving an empty list.
                    byte[] responseArray = client.UploadValues(URL, "POST", nvc);

                    // Convert the returned data to a string type
                    string QuoteXMLData = Encoding.UTF8.GetString(responseArray);

                    // So now we have our object. Lets cast to an XElement and parse it.
                    XElement data = XElement.Parse(QuoteXMLData);

                    // Find all the "quote" elements.
                    IEnumerable<XElement> quotesXml = data.Elements("quote");


                    // Only direct quote children of the root are read, so a reply without them
                    // yields an empty list.
                    foreach (var quoteElement in quotesXml)
                    {
                        NorbefenQuote quote = new NorbefenQuote();
                        // This is the base for every date field: 1429228800000 milliseconds gives
                        // 2015-04-17 00:00. The symbol element is read without a null check, so a
                        // quote lacking it throws and ends parsing.
                        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0); // Start of epoch

                        // Strings
                        quote.Symbol = quoteElement.Element("symbol").Value;

                        // DateTime (Epoch - from JavaScript unmarshal)
                        if (quoteElement.Element("trade_date") != null)
                            quote.TradeDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("trade_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("bid_date") != null)
                            quote.BidDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("bid_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("ask_date") != null)
                            quote.AskDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("ask_date").Value, CultureInfo.InvariantCulture));

                        // Doubles

                        // NaN values are skipped so the field keeps zero; otherwise parsing fails

                        if (quoteElement.Element("open") != null && quoteElement.Element("open").Value != "NaN")
                            quote.Open = Convert.ToDouble(quoteElement.Element("open").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("high") != null && quoteElement.Element("high").Value != "NaN")
                            quote.High = Convert.ToDouble(quoteElement.Element("high").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("low") != null && quoteElement.Element("low").Value != "NaN")
                            quote.Low = Convert.ToDouble(quoteElement.Element("low").Value, CultureInfo.InvariantCulture);

                        // Integers
                        if (quoteElement.Element("volume") != null)
                            quote.Volume = Convert.ToInt32(quoteElement.Element("volume").Value);
                        // Integer fields go through Convert.ToInt32 with the current culture. A
                        // value with a decimal point, an empty value or one beyond Int32 range
                        // throws and stops the loop.
                        if (quoteElement.Element("last_volume") != null)
                            quote.LastVolume = Convert.ToInt32(quoteElement.Element("last_volume").Value);
                        if (quoteElement.Element("cvolume") != null)
                            quote.CVolume = Convert.ToInt32(quoteElement.Element("cvolume").Value);

                        // Bid and ask are converted with no empty-text check, so an empty bid or
                        // ask element throws and ends the loop.
                        if (quoteElement.Element("bid") != null)
                            quote.Bid = Convert.ToDouble(quoteElement.Element("bid").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("ask") != null)
                            quote.Ask = Convert.ToDouble(quoteElement.Element("ask").Value, CultureInfo.InvariantCulture);
                        // An empty last or change value is skipped, and the property keeps its
                        // default.
                        if (quoteElement.Element("last") != null && !string.IsNullOrEmpty(quoteElement.Element("last").Value))
                            quote.Last = Convert.ToDouble(quoteElement.Element("last").Value, CultureInfo.InvariantCulture);

                        if (quoteElement.Element("bidsize") != null)
                            quote.BidSize = Convert.ToInt32(quoteElement.Element("bidsize").Value);
                        if (quoteElement.Element("asksize") != null)
                            quote.AskSize = Convert.ToInt32(quoteElement.Element("asksize").Value);
                        if (quoteElement.Element("trade_count") != null)
                            quote.TradeCount = Convert.ToInt32(quoteElement.Element("trade_count").Value);
                        if (quoteElement.Element("trade_condition") != null)
                            quote.TradeCondition = Convert.ToInt32(quoteElement.Element("trade_condition").Value);
                        if (quoteElement.Element("market_condition") != null)
                            quote.MarketCondition = Convert.ToInt32(quoteElement.Element("market_condition").Value);
                        if (quoteElement.Element("direction") != null)
                            quote.Direction = Convert.ToInt32(quoteElement.Element("direction").Value);
                        if (quoteElement.Element("change") != null && !string.IsNullOrEmpty(quoteElement.Element("change").Value))
                            quote.Change = Convert.ToDouble(quoteElement.Element("change").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("week_52_high") != null)
                            quote.High52Week = Convert.ToDouble(quoteElement.Element("week_52_high").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("week_52_low") != null)
                            quote.Low52Week = Convert.ToDouble(quoteElement.Element("week_52_low").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("week_52_low_date") != null)
                            quote.Low52WeekDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("week_52_low_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("week_52_high_date") != null)
                            quote.High52WeekDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("week_52_high_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("average_volume") != null)
                            quote.AverageVolume = Convert.ToDouble(quoteElement.Element("average_volume").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("ytd_high") != null)
                            quote.HighYTD = Convert.ToDouble(quoteElement.Element("ytd_high").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("ytd_low") != null)
                            quote.LowYTD = Convert.ToDouble(quoteElement.Element("ytd_low").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("ytd_high_date") != null)
                            quote.HighYTDDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("ytd_high_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("ytd_low_date") != null)
                            quote.LowYTDDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("ytd_low_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("volatility") != null)
                            quote.Volatility = Convert.ToDouble(quoteElement.Element("volatility").Value, CultureInfo.InvariantCulture);
                        if (quoteElement.Element("last_split_date") != null)
                            quote.LastSplitDate = time.AddMilliseconds(Convert.ToDouble(quoteElement.Element("last_split_date").Value, CultureInfo.InvariantCulture));
                        if (quoteElement.Element("last_split_factor") != null)
                            quote.LastSplitFactor = Convert.ToDouble(quoteElement.Element("last_split_factor").Value, CultureInfo.InvariantCulture);

                        // Delay is tested with TryParse first, so non-numeric text leaves the
                        // property unset instead of ending the loop.
                        long delay;
                        if (quoteElement.Element("delay") != null && Int64.TryParse(quoteElement.Element("delay").Value, out delay))
                            quote.Delay = Convert.ToInt32(quoteElement.Element("delay").Value);

                        // Exchange, description and type are copied as raw text without parsing.
                        if (quoteElement.Element("exch") != null)
                            quote.ExchangeID = quoteElement.Element("exch").Value;
                        if (quoteElement.Element("description") != null)
                            quote.SymbolDescription = quoteElement.Element("description").Value;
                        if (quoteElement.Element("type") != null)
                            quote.type = quoteElement.Element("type").Value;

                        // A quote is added only after all its fields are read. A failure
                        // mid-element drops that quote and all later ones, while earlier quotes
                        // stay in the list.
                        quotes.Add(quote);

                    }
                }
            }
            catch (Exception)
            {
            }

            // Returned even after a swallowed exception, so an empty list can mean no matching
            // quotes, an HTTP error or an unreadable reply.
            return quotes;
        }

        #endregion

        #region Private Methods
        // Attach standard arguments to a web request
        static void addStandardParams(WebClient client, NorbefenConnectionSettings settings)
        {
            // Norbefen's oAuth and all other requests require a Bearer security token
            string authHeader = "Bearer " + settings.AccessToken;

            // For this request, we are requesting the answer as XML data.
            client.Headers.Add(HttpRequestHeader.Accept, "application/xml");

            // For this request, we are sending some POST data.
            client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");

            // Add our Authorization header.
            client.Headers.Add(HttpRequestHeader.Authorization, authHeader);
        }

        #endregion
    }
}
