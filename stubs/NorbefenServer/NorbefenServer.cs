// Stand-in for the Norbefen brokerage REST API and its sign-in service, which cannot be had here.
// A local HTTP server on 127.0.0.1 for the paths 011_NorbefenESignalPlugin calls, replying with the
// XML elements it reads. Accounts, balances, orders and positions live in memory: orders are placed,
// modified, cancelled and filled against the quotes of a small in-memory market, and fills move the
// positions and the cash. The sign-in service is plain: GET /oauth/authorize hands out a one-time
// code, POST /v1/oauth/accesstoken trades it for a bearer token, which every /v1 call must carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs.Norbefen
{
    public sealed class NorbefenServer : IDisposable
    {
        class Account { public int Number; public string Type; public double Cash; }
        class Position { public int Id, Account; public string Symbol; public double Quantity, CostBasis; public DateTime Acquired; }
        class Order
        {
            public int Id, Account; public string Class, Symbol, Side, Type, Duration, Status, OptionSymbol;
            public double Quantity, Price, Stop, FillPrice; public DateTime Created, Transaction;
            public bool Buy { get { return Side.StartsWith("buy"); } }
        }
        class Instrument { public string Description; public double Last; }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly object sync = new object();
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Prices come from these three fixed last values, which no code here changes, unlike a
        /// live market. A stop or limit order that does not fill when placed or modified therefore
        /// stays open, since TryFill runs only at those two moments.
        /// </summary>
        readonly Dictionary<string, Instrument> market = new Dictionary<string, Instrument>
        {
            { "AAPL", new Instrument { Description = "Apple Inc", Last = 190.00 } },
            { "MSFT", new Instrument { Description = "Microsoft Corp", Last = 410.00 } },
            { "IBM", new Instrument { Description = "International Business Machines", Last = 140.00 } },
        };
        readonly List<Account> accounts = new List<Account>
        {
            new Account { Number = 10001, Type = "margin", Cash = 100000 },
            new Account { Number = 10002, Type = "cash", Cash = 25000 },
        };
        readonly List<Position> positions = new List<Position>();
        readonly List<Order> orders = new List<Order>();
        readonly HashSet<string> codes = new HashSet<string>();
        readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        int nextId = 1;

        /// <summary>Lifetime in seconds of the tokens handed out.</summary>
        public int TokenLifetime = 86400;
        public int Port { get; private set; }
        public string BaseUri { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string SigninUri { get { return BaseUri + "oauth/authorize?"; } }

        public NorbefenServer(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            positions.Add(new Position { Id = nextId++, Account = 10001, Symbol = "IBM", Quantity = 100, CostBasis = 13500, Acquired = DateTime.UtcNow.AddDays(-30) });
            listener.Prefixes.Add(BaseUri);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (NorbefenServer server = new NorbefenServer(args.Length > 0 ? int.Parse(args[0]) : 8089))
            {
                Console.WriteLine("BaseUri " + server.BaseUri + " SigninUri " + server.SigninUri + " - Enter stops.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (sync)
                    body = Route(context.Request, Parse(form), ref status);
            }
            catch (Exception ex)
            {
                status = 500;
                body = "<error>" + Escape(ex.Message) + "</error>";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
            context.Response.StatusCode = status;
            context.Response.ContentType = body != null && body.StartsWith("<") ? "application/xml" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Escape(string text) { return System.Security.SecurityElement.Escape(text); }

        static Dictionary<string, string> Parse(string form)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                values[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }
            return values;
        }

        string Route(HttpListenerRequest request, Dictionary<string, string> form, ref int status)
        {
            string[] path = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string route = request.HttpMethod + " " + string.Join("/", path.Select(p => p.All(char.IsDigit) ? "#" : p));

            // Any caller gets a code without signing in, unlike a real sign-in page, which asks
            // for credentials. Each code is removed when traded for a token, so it works once, and
            // an unused code never expires.
            if (route == "GET oauth/authorize")
            {
                string code = Guid.NewGuid().ToString("N").Substring(0, 10);
                codes.Add(code);
                return "Norbefen Brokerage sign-in. Enter this code in the application: " + code;
            }
            if (route == "POST v1/oauth/accesstoken")
            {
                string code;
                if (!form.TryGetValue("code", out code) || !codes.Remove(code))
                {
                    status = 400;
                    return "{\"error\":\"invalid_grant\"}";
                }
                string token = Guid.NewGuid().ToString("N");
                DateTime issued = DateTime.Now;
                tokens[token] = issued.AddSeconds(TokenLifetime);
                return "{\"access_token\":\"" + token + "\",\"expires_in\":\"" + TokenLifetime + "\",\"issued_at\":\"" + issued.ToString("s") +
                    "\",\"scope\":\"read write trade market stream\",\"status\":\"approved\"}";
            }

            string auth = request.Headers["Authorization"] ?? "";
            DateTime expires;
            if (!auth.StartsWith("Bearer ") || !tokens.TryGetValue(auth.Substring(7), out expires) || expires < DateTime.Now)
            {
                status = 401;
                return "<fault><error>Invalid Access Token</error></fault>";
            }

            Account account = path.Length > 2 && path[1] == "accounts" ? accounts.FirstOrDefault(a => a.Number.ToString() == path[2]) : null;
            Order order = path.Length > 4 ? orders.FirstOrDefault(o => o.Account == account?.Number && o.Id.ToString() == path[4]) : null;
            switch (route)
            {
                case "GET v1/user/profile":
                    // The profile is fixed in this stub: every account gets the same id and name,
                    // day_trader false, option_level 2 and status active, and last_update_date is
                    // the time of the request.
                    return new XElement("profile", new XElement("id", "id-norbefen-user"), new XElement("name", "Norbefen User"),
                        accounts.Select(a => new XElement("account", E("account_number", a.Number), E("day_trader", "false"), E("option_level", 2),
                            E("status", "active"), E("type", a.Type), E("last_update_date", DateTime.UtcNow.ToString("s") + "Z")))).ToString();
                case "GET v1/user/balances":
                    return PerAccount(a => Balances(a));
                case "GET v1/user/positions":
                    return PerAccount(a => new XElement("positions", positions.Where(p => p.Account == a.Number).Select(p => new XElement("position",
                        E("cost_basis", p.CostBasis), E("date_acquired", p.Acquired.ToString("s") + "Z"), E("id", p.Id), E("quantity", p.Quantity), E("symbol", p.Symbol)))));
                case "GET v1/user/orders":
                    return PerAccount(a => new XElement("orders", orders.Where(o => o.Account == a.Number).Select(o => OrderXml(o, "order"))));
                case "POST v1/markets/quotes":
                    string symbols;
                    form.TryGetValue("symbols", out symbols);
                    return new XElement("quotes", (symbols ?? "").Split(',').Select(s => s.Trim().ToUpperInvariant()).Where(market.ContainsKey)
                        .Select(s => Quote(s))).ToString();
                case "POST v1/accounts/#/orders":
                    return Place(account, form);
                case "GET v1/accounts/#/orders/#":
                case "PUT v1/accounts/#/orders/#":
                case "DELETE v1/accounts/#/orders/#":
                    if (order == null)
                    {
                        status = 404;
                        return "<errors><error>Order not found</error></errors>";
                    }
                    if (request.HttpMethod == "GET")
                        return OrderXml(order, "order").ToString();
                    if (order.Status != "open")
                        return Errors("Order " + order.Id + " is " + order.Status + " and cannot be changed");
                    if (request.HttpMethod == "DELETE")
                        order.Status = "canceled";
                    else
                    {
                        string error = Apply(order, form);
                        if (error != null)
                            return Errors(error);
                        TryFill(order);
                    }
                    return Ok(order);
            }
            status = 404;
            return "<errors><error>Unknown resource " + Escape(route) + "</error></errors>";
        }

        string Place(Account account, Dictionary<string, string> form)
        {
            if (account == null)
                return Errors("Unknown account");
            string value;
            Order order = new Order { Account = account.Number, Status = "open", Created = DateTime.UtcNow, Type = "market", Duration = "day" };
            order.Class = form.TryGetValue("class", out value) && value != "" ? value : "equity";
            order.Symbol = (form.TryGetValue("symbol", out value) ? value : "").ToUpperInvariant();
            order.Side = form.TryGetValue("side", out value) ? value : "";
            order.OptionSymbol = form.TryGetValue("option_symbol", out value) && value != "" ? value : null;
            order.Quantity = Number(form, "quantity");
            if (!market.ContainsKey(order.Symbol))
                return Errors("Unknown symbol " + order.Symbol);
            if (!new[] { "buy", "sell", "sell_short", "buy_to_cover" }.Contains(order.Side))
                return Errors("Invalid side " + order.Side);
            if (order.Quantity <= 0)
                return Errors("Quantity must be positive");
            string error = Apply(order, form);
            if (error != null)
                return Errors(error);
            order.Id = nextId++;
            orders.Add(order);
            TryFill(order);
            return Ok(order);
        }

        // type, duration, price and stop of a new or a changed order
        string Apply(Order order, Dictionary<string, string> form)
        {
            string value;
            string type = form.TryGetValue("type", out value) ? value : order.Type;
            if (!new[] { "market", "limit", "stop", "stop_limit" }.Contains(type))
                return "Invalid order type " + type;
            string duration = form.TryGetValue("duration", out value) ? value : order.Duration;
            if (duration != "day" && duration != "gtc")
                return "Invalid duration " + duration;
            double price = form.ContainsKey("price") ? Number(form, "price") : order.Price;
            double stop = form.ContainsKey("stop") ? Number(form, "stop") : order.Stop;
            if ((type == "limit" || type == "stop_limit") && price <= 0)
                return "A limit price is required";
            if ((type == "stop" || type == "stop_limit") && stop <= 0)
                return "A stop price is required";
            order.Type = type; order.Duration = duration; order.Price = price; order.Stop = stop;
            return null;
        }

        // fills an open order when the market reaches it, and books the fill
        void TryFill(Order order)
        {
            Instrument instrument = market[order.Symbol];
            double ask = instrument.Last + 0.01, bid = instrument.Last - 0.01;
            double price = order.Buy ? ask : bid;
            if (order.Type.StartsWith("stop") && (order.Buy ? ask < order.Stop : bid > order.Stop))
                return;
            if (order.Type.EndsWith("limit") && (order.Buy ? ask > order.Price : bid < order.Price))
                return;
            order.Status = "filled";
            order.FillPrice = price;
            order.Transaction = DateTime.UtcNow;
            double signed = order.Buy ? order.Quantity : -order.Quantity;
            accounts.First(a => a.Number == order.Account).Cash -= signed * price;
            Position position = positions.FirstOrDefault(p => p.Account == order.Account && p.Symbol == order.Symbol);
            if (position == null)
                positions.Add(position = new Position { Id = nextId++, Account = order.Account, Symbol = order.Symbol, Acquired = DateTime.UtcNow });
            double quantity = position.Quantity + signed;
            position.CostBasis = Math.Sign(quantity) != Math.Sign(position.Quantity) || Math.Abs(quantity) > Math.Abs(position.Quantity)
                ? position.CostBasis + signed * price
                : position.CostBasis * quantity / position.Quantity;
            position.Quantity = quantity;
            if (quantity == 0)
                positions.Remove(position);
        }

        XElement Balances(Account account)
        {
            double longValue = 0, shortValue = 0;
            foreach (Position p in positions.Where(p => p.Account == account.Number))
            {
                double value = p.Quantity * market[p.Symbol].Last;
                if (value > 0) longValue += value; else shortValue += value;
            }
            double equity = account.Cash + longValue + shortValue;
            // open_pl, close_pl, requirements, calls and uncleared funds are fixed at 0, where a
            // live account reports its own figures. Margin buying power is derived from equity,
            // which is cash plus positions at last. For example, account 10001 with 100 IBM at
            // 140.00 shows 100000 + 14000 = 114000.
            return new XElement("balances", E("account_type", account.Type), E("close_pl", 0), E("current_requirement", 0), E("equity", equity),
                E("long_market_value", longValue), E("market_value", longValue + shortValue), E("open_pl", 0), E("option_long_value", 0),
                E("option_requirement", 0), E("option_short_value", 0), E("short_market_value", shortValue), E("stock_long_value", longValue),
                E("total_equity", equity), E("uncleared_funds", 0), E("total_cash", account.Cash),
                account.Type == "cash"
                    ? new XElement("cash", E("cash_available", account.Cash), E("prev_day_cash_available", account.Cash))
                    : new XElement("margin", E("fed_call", 0), E("maintenance_call", 0), E("option_buying_power", equity),
                        E("stock_buying_power", 2 * equity), E("stock_short_value", shortValue), E("sweep", 0)));
        }

        XElement Quote(string symbol)
        {
            Instrument instrument = market[symbol];
            // Bid and ask sit one cent either side of last, sizes are fixed at 1 and exch at Q.
            // Volume counts only the filled quantity of orders placed on this server, unlike a
            // market-wide feed.
            return new XElement("quote", E("symbol", symbol), E("description", instrument.Description), E("exch", "Q"), E("type", "stock"),
                E("last", instrument.Last), E("bid", instrument.Last - 0.01), E("ask", instrument.Last + 0.01), E("bidsize", 1), E("asksize", 1),
                E("volume", orders.Where(o => o.Symbol == symbol && o.Status == "filled").Sum(o => (int)o.Quantity)));
        }

        XElement OrderXml(Order o, string name)
        {
            bool filled = o.Status == "filled";
            XElement xml = new XElement(name, E("id", o.Id), E("type", o.Type), E("symbol", o.Symbol), E("side", o.Side), E("quantity", o.Quantity),
                E("status", o.Status), E("duration", o.Duration), E("avg_fill_price", o.FillPrice), E("exec_quantity", filled ? o.Quantity : 0),
                E("last_fill_price", o.FillPrice), E("last_fill_quantity", filled ? o.Quantity : 0), E("remaining_quantity", filled ? 0 : o.Quantity),
                E("create_date", o.Created.ToString("s") + "Z"), E("class", o.Class));
            if (o.Type.EndsWith("limit")) xml.Add(E("price", o.Price));
            if (o.Type.StartsWith("stop")) xml.Add(E("stop_price", o.Stop));
            if (filled) xml.Add(E("transaction_date", o.Transaction.ToString("s") + "Z"));
            if (o.OptionSymbol != null) xml.Add(E("option_symbol", o.OptionSymbol));
            return xml;
        }

        string PerAccount(Func<Account, XElement> content)
        {
            return new XElement("accounts", accounts.Select(a => new XElement("account", E("account_number", a.Number), content(a)))).ToString();
        }

        static string Ok(Order order)
        {
            return new XElement("order", E("id", order.Id), E("status", "OK")).ToString();
        }

        static string Errors(string message)
        {
            return new XElement("errors", E("error", message)).ToString();
        }

        static XElement E(string name, object value)
        {
            return new XElement(name, value is double ? ((double)value).ToString("0.########", Inv) : Convert.ToString(value, Inv));
        }

        static double Number(Dictionary<string, string> form, string key)
        {
            string value;
            double number;
            return form.TryGetValue(key, out value) && double.TryParse(value, NumberStyles.Float, Inv, out number) ? number : 0;
        }
    }
}
