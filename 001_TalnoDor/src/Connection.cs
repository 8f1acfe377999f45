/*
 * Holds process-wide, mutable session state in static maps shared by the controllers. Accounts are
 * keyed by account id, positions by account id joined to the contract string, and orders by order
 * number. Every caller sees and changes the same instances.
 */
using System.Collections.Generic;
using com.omnesys.rapi;
using TalnoDor.ApiWrappers;


namespace TalnoDor
{
    static class Connection
    {
        private static Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        public static Dictionary<string, TalnoDor.Account> Accounts => m_accounts;

        private static Dictionary<string, Position> m_positions = new Dictionary<string, Position>();
        public static Dictionary<string, Position> Positions => m_positions;

        private static Dictionary<string, Symbol> m_symbols = new Dictionary<string, Symbol>();
        public static Dictionary<string,Symbol> Symbols => m_symbols;

        private static Dictionary<string, Order> m_orders = new Dictionary<string, Order>();
        public static Dictionary<string, Order> Orders => m_orders;

        private static Dictionary<string, PriceScale> m_scales = new Dictionary<string, PriceScale>();
        public static Dictionary<string,PriceScale> PriceScales => m_scales;

		private static List<AlertInfo> m_weltenoAlerts = new List<AlertInfo>();
		public static List<AlertInfo> Alerts => m_weltenoAlerts;

		/// <summary>
		/// The price scale map is not cleared, so its entries stay across a reset while everything
		/// else is emptied.
		/// </summary>
		public static void Reset()
		{
            m_accounts.Clear();
            m_positions.Clear();
            m_symbols.Clear();
            m_orders.Clear();
			m_weltenoAlerts.Clear();
		}
	}
}
