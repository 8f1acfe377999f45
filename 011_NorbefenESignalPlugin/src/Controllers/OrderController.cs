/*
 * Sends order requests to the broker's REST endpoints with WebClient and maps the XML replies onto
 * NorbefenOrder objects. Each call sets the bearer-token and XML headers, parses the response, and
 * turns any error elements into an OrderActionFailedException. ChangeOrder first reads the current
 * order back through GetOrder. A quantity difference cancels the order through CancelOrder and
 * resubmits it through CreateOrder; otherwise only duration, type and price fields go out with
 * PUT. CancelOrder and the account-less GetOrder find the account by scanning
 * UserController.GetUserOrders for the matching order id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Norbefen.ESignal.Plugin.Common;
using Norbefen.ESignal.Plugin.Exceptions;
using Norbefen.ESignal.Plugin.Extensions;
using Norbefen.ESignal.Plugin.Models;
using System.Globalization;


namespace Norbefen.ESignal.Plugin.Controllers
{
  /// <summary>
  /// Has no fields; each method opens and disposes its own WebClient, so calls share nothing but
  /// the settings object passed in.
  /// </summary>
  public static class OrderController
  {
    /**
     * Create a new order.
     * 
     * @param order	Order to create.
     * @param settings Norbefen API settings
     * @return		The order object created	
     */
    public static NorbefenOrder CreateOrder(NorbefenOrder order, NorbefenConnectionSettings settings)
    {
      String uriTemplate = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_CREATE_ORDER;
      // The account number is substituted as plain text, so account 12345 gives a URI ending in
      // /accounts/12345/orders.
      string uri = uriTemplate.Replace("{account_id}", Convert.ToString(order.AccountNumber));
      using (WebClient client = new WebClient())
      {
        // Headers must be in place before UploadValues, since the form body relies on the
        // form-encoded Content-Type set there.
        addStandardParams(client, settings);
        try
        {
          // set some of the required values as default
          if (order.OrderClass == null)
          {
            // Defaults are written back into the caller's object, which is the same instance this
            // method returns.
            order.OrderClass = "equity";
          }
          if (order.Duration == null)
          {
            order.Duration = "day";
          }

          // CreatedDate is stamped locally at submission time in UTC, not taken from the broker's
          // reply.
          order.CreatedDate = DateTime.Now.ToUniversalTime();

          NameValueCollection newOrderParams = new NameValueCollection();
          newOrderParams.Add("class", order.OrderClass);
          newOrderParams.Add("symbol", order.Symbol);
          newOrderParams.Add("duration", order.Duration);
          newOrderParams.Add("side", order.Side);
          newOrderParams.Add("quantity", Convert.ToString(order.Quantity));
          newOrderParams.Add("type", order.OrderType);
          // Price and stop are sent for every order type, zero values included, whereas
          // ChangeOrder sends them only for limit or stop orders.
          newOrderParams.Add("price", Convert.ToString(order.Price));
          newOrderParams.Add("stop", Convert.ToString(order.StopPrice));
          newOrderParams.Add("option_symbol", order.OptionSymbol);

          // UploadValues form-encodes the collection as the POST body; an HTTP error status raises
          // a WebException, which reaches the catch below and is rethrown.
          byte[] responseBytes = client.UploadValues(uri, "POST", newOrderParams);
          string responseString = Encoding.UTF8.GetString(responseBytes);
          XElement xmlResponse = XElement.Parse(responseString);
          bool isSuccess = false;
          // Only a status of OK assigns the broker's id and marks the order submitted; the id must
          // fit in an int for Convert.ToInt32. With no status element and no errors, the order
          // comes back without a new id.
          if ((xmlResponse.Element("status") != null) && (xmlResponse.Element("status").Value.Equals("OK")))
          {
            order.Id = Convert.ToInt32(xmlResponse.Element("id").Value);
            order.Status = "submitted";
          }
          // Checking the errors
          string message = "";
          // Error texts are joined, each followed by a space, so two errors "A" and "B" yield the
          // message "A B ".
          IEnumerable<XElement> errors = xmlResponse.Elements("error");
          foreach (XElement error in errors)
          {
            isSuccess = true;
            message += error.Value;
            message += " ";
          }
          // The flag is set by any error element, even when status was OK, so the order is marked
          // FAILED and the exception replaces the normal return.
          if (isSuccess)
          {
            order.Status = "FAILED";
            throw new OrderActionFailedException(message);
          }
        }
        catch (Exception e)
        {
          string logMessage = "Norbefen AddIn ERROR (createOrder): " + e.Message + e.StackTrace;
          // The log text is built, then the original exception is rethrown to the caller.
          throw e;
        }

      }
      // The caller gets back the same instance it passed in, now carrying the id and status.
      return order;
    }

    /**
     * Change the order using Replace order code
     * 
     * @param order		NorbefenOrder order to change
     * @return			the changed order, or the newly created order if the quantity changed
     */
    public static NorbefenOrder ChangeOrder(NorbefenOrder order, NorbefenConnectionSettings settings)
    {
      // Get Previous Order Details
      NorbefenOrder previousOrder = OrderController.GetOrder(order.Id, order.AccountNumber, settings);

      // Can't change the order quantity so if user want to change the quantity we have to cancel the original 
      // order and place a new order
      if (previousOrder.Quantity != order.Quantity)
      {
        // Cancel the current order
        if (CancelOrder(order.Id, settings))
        {
          // The same object is resubmitted, so its Id is overwritten by the id from the POST
          // reply. For example, order 501 read back with quantity 100 and requested at 150 is
          // cancelled and returns under a new id.
          return CreateOrder(order, settings);
        }
        else
        {
          throw new OrderActionFailedException("Unable to change quantity of the order! Cancel of the previous order failed.");
        }

      }

      String uriTemplate = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_CHANGE_ORDER;
      string uri = uriTemplate.Replace("{account_id}", Convert.ToString(order.AccountNumber));
      // Both placeholders are filled before the request, so the order's own id and account select
      // the resource to update.
      uri = uri.Replace("{id}", Convert.ToString(order.Id));

      using (WebClient client = new WebClient())
      {
        addStandardParams(client, settings);

        try
        {
          NameValueCollection newOrderParams = new NameValueCollection();

          // The duration is lowercased so mixed-case input matches the broker's values; a null
          // duration is sent as day.
          if (order.Duration != null)
          {
            newOrderParams.Add("duration", order.Duration.ToLower());
          }
          else {
            newOrderParams.Add("duration", "day");
          }

          // OrderType must be set here, as it is lowercased without a null check; lowercasing lets
          // "Limit" and "LIMIT" both match below.
          newOrderParams.Add("type", order.OrderType.ToLower());
          // Only limit sends price and only stop sends stop; any other type string sends neither
          // field.
          if ("limit".Equals(order.OrderType.ToLower()))
          {
            newOrderParams.Add("price", Convert.ToString(order.Price));
          }
          if ("stop".Equals(order.OrderType.ToLower()))
          {
            newOrderParams.Add("stop", Convert.ToString(order.StopPrice));
          }

          // PUT to the order's own URI changes it in place, keeping its id, unlike the quantity
          // path above.
          byte[] responseBytes = client.UploadValues(uri, "PUT", newOrderParams);
          string responseString = Encoding.UTF8.GetString(responseBytes);
          XElement xmlResponse = XElement.Parse(responseString);
          bool isSuccess = false;
          if ((xmlResponse.Element("status") != null) && (xmlResponse.Element("status").Value.Equals("OK")))
          {
            order.Status = "submitted";
          }
          // Checking the errors
          string message = "";
          IEnumerable<XElement> errors = xmlResponse.Elements("error");
          foreach (XElement error in errors)
          {
            isSuccess = true;
            message += error.Value;
            message += " ";
          }
          // Errors are handled as in CreateOrder: any error element marks the order FAILED and
          // throws with the joined messages.
          if (isSuccess)
          {
            order.Status = "FAILED";
            throw new OrderActionFailedException(message);
          }

          return order;
        }
        catch (Exception e)
        {
          string logMessage = "Norbefen AddIn ERROR (ChangeOrder): " + e.Message + e.StackTrace;
          throw e;
        }
      }
    }

    /**
    * Cancel Order implementation for norbefen 
    *  
    * @param orderId - Order id to cancel
    */
    public static Boolean CancelOrder(long orderId, NorbefenConnectionSettings settings)
    {
      String uriTemplate = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_CANCEL_ORDER;

      // Need account number associated with the order, so first get user data of all orders
      long accountNumber = 0;

      try
      {
        // The order's account is unknown to the caller, so every order for the user is fetched and
        // scanned.
        List<NorbefenOrder> userOrders = UserController.GetUserOrders(settings);
        Console.WriteLine("Found orders " + userOrders.Count);
        // Find the account associated with the given order id
        foreach (NorbefenOrder order in userOrders)
        {
          Console.WriteLine("Orders " + order.Id);
          // The first order with a matching id decides the account, and the loop stops there.
          if (order.Id == orderId)
          {
            Console.WriteLine("Account Num on Order " + order.AccountNumber);
            accountNumber = order.AccountNumber;
            break;
          }
          Console.WriteLine("Account Num " + accountNumber);
        }
      }
      catch (Exception e)
      {
        string logMessage = "Norbefen AddIn ERROR (CancelOrder): " + e.Message;
        throw e;
      }

      // No order found for the given order id
      if (accountNumber == 0)
      {
        // Zero is the not-found marker, so an order whose account number is 0 is also reported as
        // missing.
        throw new OrderActionFailedException("Unable to cancel order " + orderId + ". Order does not exists or not associated with your account");
      }

      // Found the account, so cancel the order
      string uri = uriTemplate.Replace("{account_id}", Convert.ToString(accountNumber));
      uri = uri.Replace("{id}", Convert.ToString(orderId));

      System.Console.WriteLine("Calling URI: " + uri);

      using (WebClient client = new WebClient())
      {
        // These are the headers from addStandardParams minus Content-Type, since the DELETE has no
        // body.
        string accessTokenString = "Bearer " + settings.AccessToken;
        client.Headers.Add(HttpRequestHeader.Accept, "application/xml");
        client.Headers.Add(HttpRequestHeader.Authorization, accessTokenString);
        client.Headers.Add(HttpRequestHeader.UserAgent, "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");

        try
        {
          // UploadData with an empty array sends a DELETE with no body.
          byte[] responseBytes = client.UploadData(uri, "DELETE", (new byte[] { }));
          string responseString = Encoding.UTF8.GetString(responseBytes);
          Console.WriteLine(responseString);
          XElement xmlResponse = XElement.Parse(responseString);
          // Success is assumed and cleared by the first error element found in the reply.
          bool isSuccess = true;
          string message = "";
          IEnumerable<XElement> errors = xmlResponse.Elements("error");
          foreach (XElement error in errors)
          {
            isSuccess = false;
            message += error.Value;
            message += " ";
          }
          if (isSuccess == false)
          {
            throw new OrderActionFailedException(message);
          }

          // Only true is ever returned; a failure always surfaces as an exception instead.
          return isSuccess;
        }
        catch (Exception e)
        {
          string logMessage = "Norbefen AddIn ERROR (Cancel Order): " + e.Message + e.StackTrace;
          throw e;
        }
      }
    }

    /** 
     * Get Order details
     * 
     * @param orderID		Order id to get details for
     * @param accountNumber		Account number to get details for
     * @return	NorbefenOrder	order class
     */
    public static NorbefenOrder GetOrder(long orderID, long accountNumber, NorbefenConnectionSettings settings)
    {
      String uriTemplate = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_ORDER;
      NorbefenOrder order = null;

      try
      {
        string uri = uriTemplate.Replace("{account_id}", Convert.ToString(accountNumber));
        uri = uri.Replace("{id}", Convert.ToString(orderID));
        using (WebClient client = new WebClient())
        {
          addStandardParams(client, settings);
          // A plain GET; a non-success HTTP status raises a WebException, which is rethrown below.
          byte[] responseBytes = client.DownloadData(uri);
          string responseString = Encoding.UTF8.GetString(responseBytes);
          XElement xmlResponse = XElement.Parse(responseString);

          // The order object exists only after the reply parsed, so an exception leaves nothing
          // half-built for the caller.
          order = new NorbefenOrder();
          order.AccountNumber = accountNumber;
          // The elements read here without a null check, such as id, type, symbol, side, quantity,
          // status, duration, class and the fill fields, must all be present, or the Value access
          // throws.
          order.Id = Convert.ToInt32(xmlResponse.Element("id").Value);
          order.OrderType = xmlResponse.Element("type").Value;
          order.Symbol = xmlResponse.Element("symbol").Value;
          order.Side = xmlResponse.Element("side").Value;
          // Quantities arrive as decimal text and are parsed with the invariant culture, then
          // rounded to int. For example, "100.00000000" becomes 100, and Convert.ToInt32 rounds
          // halves to even.
          order.Quantity = Convert.ToInt32(Convert.ToDouble(xmlResponse.Element("quantity").Value, CultureInfo.InvariantCulture));
          order.Status = xmlResponse.Element("status").Value;
          order.Duration = xmlResponse.Element("duration").Value;

          // Price and stop_price are optional, so the model keeps its prior value when they are
          // missing.
          if (xmlResponse.Element("price") != null)
            order.Price = Convert.ToDouble(xmlResponse.Element("price").Value, CultureInfo.InvariantCulture);
          order.AverageFillPrice = Convert.ToDouble(xmlResponse.Element("avg_fill_price").Value, CultureInfo.InvariantCulture);
          order.QuantityExecuted = Convert.ToInt32(Convert.ToDouble(xmlResponse.Element("exec_quantity").Value, CultureInfo.InvariantCulture));
          order.PriceLast = Convert.ToDouble(xmlResponse.Element("last_fill_price").Value, CultureInfo.InvariantCulture);
          order.QuantityLast = Convert.ToInt32(Convert.ToDouble(xmlResponse.Element("last_fill_quantity").Value, CultureInfo.InvariantCulture));
          order.QuantityRemaining = Convert.ToInt32(Convert.ToDouble(xmlResponse.Element("remaining_quantity").Value, CultureInfo.InvariantCulture));
          if (xmlResponse.Element("stop_price") != null)
            order.StopPrice = Convert.ToDouble(xmlResponse.Element("stop_price").Value, CultureInfo.InvariantCulture);

          if (xmlResponse.Element("strategy") != null)
            order.Strategy = xmlResponse.Element("strategy").Value;
          order.OrderClass = xmlResponse.Element("class").Value;

          if (xmlResponse.Element("num_legs") != null)
          {
            order.NumberOfLegs = Convert.ToInt32(xmlResponse.Element("num_legs").Value);
          }
          if (xmlResponse.Element("option_symbol") != null)
          {
            order.OptionSymbol = xmlResponse.Element("option_symbol").Value;
          }

          // create_date fills both OrderTime and CreatedDate; the text is parsed with the current
          // culture and converted to UTC.
          if (xmlResponse.Element("create_date") != null)
          {
            order.OrderTime = Convert.ToDateTime(xmlResponse.Element("create_date").Value).ToUniversalTime();
            order.CreatedDate = Convert.ToDateTime(xmlResponse.Element("create_date").Value).ToUniversalTime();
          }
          if (xmlResponse.Element("transaction_date") != null)
            order.TransactionDate = Convert.ToDateTime(xmlResponse.Element("transaction_date").Value).ToUniversalTime();

          List<OptionLeg> optionLegs = new List<OptionLeg>();

          // One OptionLeg is built per leg element, and every field on a leg is required; with no
          // legs, OptionLegs is an empty list, never null.
          foreach (XElement leg in xmlResponse.Elements("leg"))
          {

            OptionLeg optionLeg = new OptionLeg();

            optionLeg.OptionType = leg.Element("type").Value;
            optionLeg.PrimarySymbol = leg.Element("symbol").Value;
            optionLeg.Side = leg.Element("side").Value;
            optionLeg.Quantity = Convert.ToInt32(Convert.ToDouble(leg.Element("quantity").Value, CultureInfo.InvariantCulture));
            optionLeg.Status = leg.Element("status").Value;
            optionLeg.Duration = leg.Element("duration").Value;
            optionLeg.Price = Convert.ToDouble(leg.Element("price").Value, CultureInfo.InvariantCulture);
            optionLeg.AverageFillPrice = Convert.ToDouble(leg.Element("avg_fill_price").Value, CultureInfo.InvariantCulture);
            optionLeg.QuantityExecuted = Convert.ToInt32(Convert.ToDouble(leg.Element("exec_quantity").Value, CultureInfo.InvariantCulture));
            optionLeg.PriceLast = Convert.ToDouble(leg.Element("last_fill_price").Value, CultureInfo.InvariantCulture);
            optionLeg.QuantityLast = Convert.ToInt32(Convert.ToDouble(leg.Element("last_fill_quantity").Value, CultureInfo.InvariantCulture));
            optionLeg.QuantityRemaining = Convert.ToInt32(Convert.ToDouble(leg.Element("remaining_quantity").Value, CultureInfo.InvariantCulture));
            optionLeg.StopPrice = Convert.ToDouble(leg.Element("stop_price").Value, CultureInfo.InvariantCulture);
            optionLeg.NumberOfLegs = Convert.ToInt32(leg.Element("num_legs").Value);
            optionLeg.OptionSymbol = leg.Element("option_symbol").Value;

            optionLegs.Add(optionLeg);
          }
          order.OptionLegs = optionLegs;
        }
      }
      catch (Exception e)
      {
        // The inner exception's message and trace are preferred when present, but the outer
        // exception is what gets rethrown.
        string logMessage = "Norbefen AddIn ERROR: " + (e.InnerException != null ? e.InnerException.Message + "\n" + e.InnerException.StackTrace : e.Message);
        throw e;
      }
      return order;
    }

    /** 
    * Get Order details
    * 
    * @param orderID		Order id to get details for
    * @return	NorbefenOrder	order class
    */
    public static NorbefenOrder GetOrder(long orderId, NorbefenConnectionSettings settings)
    {
      // Stays 0 when no user order matches the id, and that 0 is then used as the account in the
      // request below.
      long accountNumber = 0;

      try
      {
        // Looks up the account the same way CancelOrder does, by scanning all user orders for the
        // id.
        List<NorbefenOrder> userOrders = UserController.GetUserOrders(settings);
        // Find the account associated with the given order id
        foreach (NorbefenOrder order in userOrders)
        {
          Console.WriteLine("Orders " + order.Id);
          if (order.Id == orderId)
          {
            accountNumber = order.AccountNumber;
            break;
          }
        }

        // Delegates to the overload above, so its parsing rules and required elements apply here
        // too.
        return GetOrder(orderId, accountNumber, settings);
      }
      catch (Exception e)
      {
        string logMessage = "Norbefen AddIn ERROR (GetOrder): " + e.Message;
        throw e;
      }
    }

    // Method to add the standard params
    static private void addStandardParams(WebClient client, NorbefenConnectionSettings settings)
    {
      // Uses Headers.Add, so each new WebClient gets these headers once; the form Content-Type
      // matches the bodies that UploadValues sends.
      string accessTokenString = "Bearer " + settings.AccessToken;
      client.Headers.Add(HttpRequestHeader.Accept, "application/xml");
      client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
      client.Headers.Add(HttpRequestHeader.Authorization, accessTokenString);
      client.Headers.Add(HttpRequestHeader.UserAgent, "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
    }
  }
}
