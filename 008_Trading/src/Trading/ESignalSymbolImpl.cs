using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Trading
{
    [DebuggerDisplay("{Type}, {Root}")]
    class ESignalSymbolImpl : MiroZa.quaviRel.Trading.IVelleMexSymbol
    {
        ManagedPluginHost.TestUserInput m_symbol;
        string m_exchangeName;
        MiroZa.quaviRel.Trading.Exchange? m_exchange;
        bool m_disposed;
        MiroZa.quaviRel.Trading.SymbolType m_type;
        string m_root;
        int m_expirationMonth;
        int m_expirationYear;
        double m_optionStrike;
        bool m_optionIsPut;
        bool m_optionIsCall;
        List<MiroZa.quaviRel.Trading.SpreadLeg> m_legs = new List<MiroZa.quaviRel.Trading.SpreadLeg>();

        public ESignalSymbolImpl(ManagedPluginHost.TestUserInput symbol)
        {
            m_symbol = symbol;
            m_disposed = false;
            m_exchangeName = convertShortNameToLong(prepareExchangeName());
            m_exchange = prepareExchange();
            parseUserInput();
        }

        public void MarkAsDisposed()
        {
            m_disposed = true;
        }

        public virtual unsafe MiroZa.quaviRel.Trading.SymbolType Type
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_type;
            }
        }

        public virtual unsafe string Root
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_root;
            }
        }

        public virtual string ExchangeName
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_exchangeName;
            }
        }

        public virtual MiroZa.quaviRel.Trading.Exchange? Exchange
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_exchange;
            }
        }

        public virtual unsafe string Contributor
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return null;
            }
        }

        public virtual unsafe string Description
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol.Description;
            }
        }

        public virtual unsafe string BaseCurrency
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return null;
            }
        }

        public virtual unsafe string QuoteCurrency
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return null;
            }
        }

        public virtual unsafe int ExpirationDay
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return 0;
            }
        }

        public virtual unsafe int ExpirationMonth
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_expirationMonth;
            }
        }

        public virtual unsafe int ExpirationYear
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_expirationYear;
            }
        }

        public virtual unsafe int ExpirationWeek
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return 0;
            }
        }

        public virtual unsafe double OptionStrike
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_optionStrike;
            }
        }

        public virtual unsafe bool OptionIsPut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_optionIsPut;
            }
        }

        public virtual unsafe bool OptionIsCall
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_optionIsCall;
            }
        }

        public virtual unsafe int MinMovement
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol.MinMovement ?? 0;
            }
        }

        public virtual unsafe int MinMovement2
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol.MinMovement2 ?? 0;
            }
        }

        public virtual unsafe int PriceScale
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol.PriceScale ?? 0;
            }
        }

        public virtual unsafe IEnumerable<MiroZa.quaviRel.Trading.SpreadLeg> Legs
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                var legs = new List<MiroZa.quaviRel.Trading.SpreadLeg>(m_legs);
#if NATIVE
                for (int i = 0; i < 8; i++)
                {
                    var leg = &m_symbol->Legs + i;
                    if (leg->iNextLeg == 0)
                        break;

                    var outLeg = new MiroZa.quaviRel.Trading.SpreadLeg();
                    outLeg.Root = new string(leg->Root);
                    outLeg.ExpirationDay = leg->ExpirationDay;
                    outLeg.ExpirationWeek = leg->ExpirationWeek;
                    outLeg.ExpirationMonth = leg->ExpirationMonth;
                    outLeg.ExpirationYear = leg->ExpirationYear;

                    legs.Add(outLeg);
                }
#endif
                return legs;
            }
        }


        /// <summary>
        /// Takes from the user's text what the native InputSymbol carried: "ES Z24" is a future (root, month
        /// code, year), "ES Z24 C5000" or "ES Z24 P5000" an option on it, "ES Z24-ES H25" a spread of two
        /// futures legs. Any other text stays a stock whose root is the whole text.
        /// </summary>
        void parseUserInput()
        {
            m_type = MiroZa.quaviRel.Trading.SymbolType.Stock;
            m_root = m_symbol.OriginalUserInput;
            var parts = (m_symbol.OriginalUserInput ?? "").ToUpperInvariant().Split('-').Select(part => s_futureText.Match(part)).ToArray();
            if (parts.Length > 2 || !parts.All(part => part.Success) || (parts.Length == 2 && parts.Any(part => part.Groups["strike"].Success)))
                return;

            var legs = parts.Select(part => new MiroZa.quaviRel.Trading.SpreadLeg
            {
                Root = part.Groups["root"].Value,
                ExpirationMonth = MonthCodes.IndexOf(part.Groups["month"].Value[0]) + 1,
                ExpirationYear = 2000 + int.Parse(part.Groups["year"].Value, CultureInfo.InvariantCulture)
            }).ToList();
            m_root = legs[0].Root;
            m_expirationMonth = legs[0].ExpirationMonth;
            m_expirationYear = legs[0].ExpirationYear;
            if (legs.Count == 2)
            {
                m_type = MiroZa.quaviRel.Trading.SymbolType.Spread;
                m_legs = legs;
                return;
            }

            var strike = parts[0].Groups["strike"];
            m_type = strike.Success ? MiroZa.quaviRel.Trading.SymbolType.FutureOption : MiroZa.quaviRel.Trading.SymbolType.Future;
            if (strike.Success)
            {
                m_optionStrike = double.Parse(strike.Value, CultureInfo.InvariantCulture);
                m_optionIsCall = parts[0].Groups["putCall"].Value == "C";
                m_optionIsPut = !m_optionIsCall;
            }
        }

        unsafe string prepareExchangeName()
        {
            return m_symbol.ExchangeName;
        }

#if NATIVE
        [DllImport("oleaut32.dll")]
        static extern unsafe uint SysStringLen(char* bstr);
#endif

        string convertShortNameToLong(string shortName)
        {
            if (!String.IsNullOrEmpty(shortName) && shortName.Length <= 1)
                if (s_shortCodesMap.ContainsKey(shortName))
                    return s_shortCodesMap[shortName];
            return shortName;  
        }

        MiroZa.quaviRel.Trading.Exchange? prepareExchange()
        {
            if(!String.IsNullOrEmpty(ExchangeName) && s_exchangesMap.ContainsKey(ExchangeName))
                return s_exchangesMap[ExchangeName];
            return null;
        }

        static IDictionary<string, string> initShortCodes()
        {
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("A", "AMEX");
            dictionary.Add("B", "BSE");
            dictionary.Add("C", "CSE");
            dictionary.Add("G", "ICU");
            dictionary.Add("H", "BATY");
            dictionary.Add("I", "ISE");
            dictionary.Add("J", "EDGA");
            dictionary.Add("K", "EDGX");
            dictionary.Add("L", "LON");
            dictionary.Add("M", "MSE");
            dictionary.Add("N", "NYSE");
            dictionary.Add("O", "NASD");
            dictionary.Add("P", "PSE");
            dictionary.Add("Q", "NMS");
            dictionary.Add("R", "EUS");
            dictionary.Add("S", "BATS");
            dictionary.Add("T", "THRD");
            dictionary.Add("U", "OPTS");
            dictionary.Add("V", "C2");
            dictionary.Add("W", "CBOE");
            dictionary.Add("X", "PHIL");
            dictionary.Add("Y", "CME");
            dictionary.Add("Z", "MSE");
            dictionary.Add("a", "AC");
            dictionary.Add("c", "CN");
            dictionary.Add("e", "EC");
            dictionary.Add("i", "IC");
            dictionary.Add("l", "LC");
            dictionary.Add("n", "NC");
            dictionary.Add("o", "OC");
            dictionary.Add("p", "PC");
            dictionary.Add("r", "RC");
            dictionary.Add("s", "SC");
            dictionary.Add("t", "TC");
            dictionary.Add("v", "VC");
            dictionary.Add("x", "XC");

            return dictionary;
        }

        static IDictionary<string, MiroZa.quaviRel.Trading.Exchange> initExchangesMap()
        {
              var dictionary = new Dictionary<string, MiroZa.quaviRel.Trading.Exchange>();
              dictionary.Add("AMEX", MiroZa.quaviRel.Trading.Exchange.AMEX);
              dictionary.Add("ARCX", MiroZa.quaviRel.Trading.Exchange.ARCA);
              dictionary.Add("BMD", MiroZa.quaviRel.Trading.Exchange.MYX);
              dictionary.Add("KLS", MiroZa.quaviRel.Trading.Exchange.MYX);
              dictionary.Add("KLSI", MiroZa.quaviRel.Trading.Exchange.MYX);
              dictionary.Add("BMF", MiroZa.quaviRel.Trading.Exchange.BMF);
              dictionary.Add("CBT", MiroZa.quaviRel.Trading.Exchange.CBOT);
              dictionary.Add("CBTE", MiroZa.quaviRel.Trading.Exchange.CBOT);
              dictionary.Add("ECBT", MiroZa.quaviRel.Trading.Exchange.CBOT);
              dictionary.Add("CF", MiroZa.quaviRel.Trading.Exchange.CFE);
              dictionary.Add("CFE", MiroZa.quaviRel.Trading.Exchange.CFE);
              dictionary.Add("CME", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("CMEE", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("CMEG", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("CMG", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("COMX", MiroZa.quaviRel.Trading.Exchange.COMEX);
              dictionary.Add("CMXG", MiroZa.quaviRel.Trading.Exchange.COMEX);
              dictionary.Add("CMXE", MiroZa.quaviRel.Trading.Exchange.COMEX);
              dictionary.Add("DTB", MiroZa.quaviRel.Trading.Exchange.EUREX);
              dictionary.Add("EUX", MiroZa.quaviRel.Trading.Exchange.EUREX);
              dictionary.Add("DT", MiroZa.quaviRel.Trading.Exchange.EUREX);
              dictionary.Add("ICE", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("ICI", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("IPE", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("CEC", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("WCE", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("ICU", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("KCBT", MiroZa.quaviRel.Trading.Exchange.KCBT);
              dictionary.Add("EIR", MiroZa.quaviRel.Trading.Exchange.LIFFEEUR);
              dictionary.Add("ENC", MiroZa.quaviRel.Trading.Exchange.LIFFEEUR);
              dictionary.Add("EEI", MiroZa.quaviRel.Trading.Exchange.LIFFEEUR);
              dictionary.Add("NYL", MiroZa.quaviRel.Trading.Exchange.LIFFEUS);
              dictionary.Add("LME", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("LMS", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("LMM", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("LMP", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("MGE", MiroZa.quaviRel.Trading.Exchange.MGE);
              dictionary.Add("NYME", MiroZa.quaviRel.Trading.Exchange.NYMEX);
              dictionary.Add("NYMG", MiroZa.quaviRel.Trading.Exchange.NYMEX);
              dictionary.Add("NYMI", MiroZa.quaviRel.Trading.Exchange.NYMEX);
              dictionary.Add("GRN", MiroZa.quaviRel.Trading.Exchange.NYMEX);
              dictionary.Add("NYDS", MiroZa.quaviRel.Trading.Exchange.NYMEX);
              dictionary.Add("NYSE", MiroZa.quaviRel.Trading.Exchange.NYSE);
              dictionary.Add("NYI", MiroZa.quaviRel.Trading.Exchange.NYSE);
              dictionary.Add("NB", MiroZa.quaviRel.Trading.Exchange.NYSE);
              dictionary.Add("ONE", MiroZa.quaviRel.Trading.Exchange.ONE);
              dictionary.Add("1C", MiroZa.quaviRel.Trading.Exchange.ONE);
              dictionary.Add("AHX", MiroZa.quaviRel.Trading.Exchange.ATHEX);
              dictionary.Add("ATH", MiroZa.quaviRel.Trading.Exchange.ATHEX);
              dictionary.Add("ATHI", MiroZa.quaviRel.Trading.Exchange.ATHEX);
              dictionary.Add("ASX", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("ASXI", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("ASF", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("ASO", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("SFE", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("BTE", MiroZa.quaviRel.Trading.Exchange.BATS_EUROPE);
              dictionary.Add("BATS", MiroZa.quaviRel.Trading.Exchange.BATS);
              dictionary.Add("BT", MiroZa.quaviRel.Trading.Exchange.BATS);
              dictionary.Add("BOA", MiroZa.quaviRel.Trading.Exchange.BOAT);
              dictionary.Add("BOM", MiroZa.quaviRel.Trading.Exchange.BSE);
              dictionary.Add("BOMI", MiroZa.quaviRel.Trading.Exchange.BSE);
              dictionary.Add("BOF", MiroZa.quaviRel.Trading.Exchange.BSE);
              dictionary.Add("BRA", MiroZa.quaviRel.Trading.Exchange.BSSE);
              dictionary.Add("BRAI", MiroZa.quaviRel.Trading.Exchange.BSSE);
              dictionary.Add("SMA", MiroZa.quaviRel.Trading.Exchange.BRAZIL_SOMA);
              dictionary.Add("BVB", MiroZa.quaviRel.Trading.Exchange.BVB);
              dictionary.Add("BVBI", MiroZa.quaviRel.Trading.Exchange.BVB);
              dictionary.Add("BUD", MiroZa.quaviRel.Trading.Exchange.BUDAPEST_SE);
              dictionary.Add("BUDI", MiroZa.quaviRel.Trading.Exchange.BUDAPEST_SE);
              dictionary.Add("BUF", MiroZa.quaviRel.Trading.Exchange.BUDAPEST_SE);
              dictionary.Add("BUR", MiroZa.quaviRel.Trading.Exchange.BURGUNDY);
              dictionary.Add("CHX", MiroZa.quaviRel.Trading.Exchange.CHIX_EUROPE);
              dictionary.Add("CYS", MiroZa.quaviRel.Trading.Exchange.CYPRUS_SE);
              dictionary.Add("CYSI", MiroZa.quaviRel.Trading.Exchange.CYPRUS_SE);
              dictionary.Add("DCE", MiroZa.quaviRel.Trading.Exchange.DCE);
              dictionary.Add("DBG", MiroZa.quaviRel.Trading.Exchange.DBAG);
              dictionary.Add("DBGI", MiroZa.quaviRel.Trading.Exchange.DBAG);
              dictionary.Add("HNX", MiroZa.quaviRel.Trading.Exchange.HNX);
              dictionary.Add("HNXI", MiroZa.quaviRel.Trading.Exchange.HNX);
              dictionary.Add("HKF", MiroZa.quaviRel.Trading.Exchange.HKE);
              dictionary.Add("HKG", MiroZa.quaviRel.Trading.Exchange.HKE);
              dictionary.Add("JKT", MiroZa.quaviRel.Trading.Exchange.IDX);
              dictionary.Add("JKTI", MiroZa.quaviRel.Trading.Exchange.IDX);
              dictionary.Add("DUB", MiroZa.quaviRel.Trading.Exchange.IRISH_SE);
              dictionary.Add("DUBI", MiroZa.quaviRel.Trading.Exchange.IRISH_SE);
              dictionary.Add("IDM", MiroZa.quaviRel.Trading.Exchange.BORSA_ITALIANA);
              dictionary.Add("MIL", MiroZa.quaviRel.Trading.Exchange.BORSA_ITALIANA);
              dictionary.Add("MILI", MiroZa.quaviRel.Trading.Exchange.BORSA_ITALIANA);
              dictionary.Add("JAQ", MiroZa.quaviRel.Trading.Exchange.JASDAQ);
              dictionary.Add("JAQI", MiroZa.quaviRel.Trading.Exchange.JASDAQ);
              dictionary.Add("JSE", MiroZa.quaviRel.Trading.Exchange.JSE);
              dictionary.Add("KOR", MiroZa.quaviRel.Trading.Exchange.KRX);
              dictionary.Add("KORI", MiroZa.quaviRel.Trading.Exchange.KRX);
              dictionary.Add("KOQ", MiroZa.quaviRel.Trading.Exchange.KOSDAQ);
              dictionary.Add("KOQI", MiroZa.quaviRel.Trading.Exchange.KOSDAQ);
              dictionary.Add("LON", MiroZa.quaviRel.Trading.Exchange.LSE);
              dictionary.Add("EEO", MiroZa.quaviRel.Trading.Exchange.LSE);
              dictionary.Add("LSIN", MiroZa.quaviRel.Trading.Exchange.LSE);
              dictionary.Add("LUX", MiroZa.quaviRel.Trading.Exchange.LUX);
              dictionary.Add("LUXI", MiroZa.quaviRel.Trading.Exchange.LUX);
              dictionary.Add("MAC", MiroZa.quaviRel.Trading.Exchange.BOLSA_MADRID);
              dictionary.Add("MACI", MiroZa.quaviRel.Trading.Exchange.BOLSA_MADRID);
              dictionary.Add("MRV", MiroZa.quaviRel.Trading.Exchange.MEFF);
              dictionary.Add("MEF", MiroZa.quaviRel.Trading.Exchange.MEFF);
              dictionary.Add("MEX", MiroZa.quaviRel.Trading.Exchange.BMV);
              dictionary.Add("MEXI", MiroZa.quaviRel.Trading.Exchange.BMV);
              dictionary.Add("MX", MiroZa.quaviRel.Trading.Exchange.MX);
              dictionary.Add("MXO", MiroZa.quaviRel.Trading.Exchange.MX);
              dictionary.Add("MTS", MiroZa.quaviRel.Trading.Exchange.MTS_GROUP);
              dictionary.Add("NAG", MiroZa.quaviRel.Trading.Exchange.NAGOYA_SE);
              dictionary.Add("BB", MiroZa.quaviRel.Trading.Exchange.OTCBB);
              dictionary.Add("NASD", MiroZa.quaviRel.Trading.Exchange.NASDAQ);
              dictionary.Add("NQI", MiroZa.quaviRel.Trading.Exchange.NASDAQ);
              dictionary.Add("NSE", MiroZa.quaviRel.Trading.Exchange.NSE);
              dictionary.Add("NSEI", MiroZa.quaviRel.Trading.Exchange.NSE);
              dictionary.Add("NSF", MiroZa.quaviRel.Trading.Exchange.NSE);
              dictionary.Add("NZX", MiroZa.quaviRel.Trading.Exchange.NZX);
              dictionary.Add("NZXI", MiroZa.quaviRel.Trading.Exchange.NZX);
              dictionary.Add("NAE", MiroZa.quaviRel.Trading.Exchange.NAE);
              dictionary.Add("EEB", MiroZa.quaviRel.Trading.Exchange.EURONEXT);
              dictionary.Add("OMB", MiroZa.quaviRel.Trading.Exchange.OMX_BALTIC);
              dictionary.Add("OMBI", MiroZa.quaviRel.Trading.Exchange.OMX_BALTIC);
              dictionary.Add("OMC", MiroZa.quaviRel.Trading.Exchange.OMX_COMMODITIES);
              dictionary.Add("OMF", MiroZa.quaviRel.Trading.Exchange.OMX_FUTURES);
              dictionary.Add("OMX", MiroZa.quaviRel.Trading.Exchange.OMX_NORDIC);
              dictionary.Add("OMXI", MiroZa.quaviRel.Trading.Exchange.OMX_NORDIC);
              dictionary.Add("OFI", MiroZa.quaviRel.Trading.Exchange.OMX_NORDIC);
              dictionary.Add("OSE", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSEI", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSM", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSO", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSF", MiroZa.quaviRel.Trading.Exchange.OSLO);
              dictionary.Add("OSL", MiroZa.quaviRel.Trading.Exchange.OSLO);
              dictionary.Add("OSLI", MiroZa.quaviRel.Trading.Exchange.OSLO);
              dictionary.Add("PHS", MiroZa.quaviRel.Trading.Exchange.PSE);
              dictionary.Add("PHSI", MiroZa.quaviRel.Trading.Exchange.PSE);
              dictionary.Add("OT", MiroZa.quaviRel.Trading.Exchange.OTCPINK);
              dictionary.Add("OFX", MiroZa.quaviRel.Trading.Exchange.PLUS);
              dictionary.Add("PRA", MiroZa.quaviRel.Trading.Exchange.PRAGUE_SE);
              dictionary.Add("PRAI", MiroZa.quaviRel.Trading.Exchange.PRAGUE_SE);
              dictionary.Add("RTF", MiroZa.quaviRel.Trading.Exchange.FORTS);
              dictionary.Add("RTS", MiroZa.quaviRel.Trading.Exchange.RTS);
              dictionary.Add("RTSI", MiroZa.quaviRel.Trading.Exchange.RTS);
              dictionary.Add("BSP", MiroZa.quaviRel.Trading.Exchange.BOVESPA);
              dictionary.Add("BSO", MiroZa.quaviRel.Trading.Exchange.BOVESPA);
              dictionary.Add("BSPI", MiroZa.quaviRel.Trading.Exchange.BOVESPA);
              dictionary.Add("SHG", MiroZa.quaviRel.Trading.Exchange.SSE);
              dictionary.Add("SHGI", MiroZa.quaviRel.Trading.Exchange.SSE);
              dictionary.Add("SHE", MiroZa.quaviRel.Trading.Exchange.SZSE);
              dictionary.Add("SHEI", MiroZa.quaviRel.Trading.Exchange.SZSE);
              dictionary.Add("SGX", MiroZa.quaviRel.Trading.Exchange.SGX);
              dictionary.Add("SES", MiroZa.quaviRel.Trading.Exchange.SGX);
              dictionary.Add("SESI", MiroZa.quaviRel.Trading.Exchange.SGX);
              dictionary.Add("SWX", MiroZa.quaviRel.Trading.Exchange.SIX);
              dictionary.Add("SWE", MiroZa.quaviRel.Trading.Exchange.SIX);
              dictionary.Add("SWXI", MiroZa.quaviRel.Trading.Exchange.SIX);
              dictionary.Add("TIX", MiroZa.quaviRel.Trading.Exchange.TAIFEX);
              dictionary.Add("GTS", MiroZa.quaviRel.Trading.Exchange.GTSM);
              dictionary.Add("GTSI", MiroZa.quaviRel.Trading.Exchange.GTSM);
              dictionary.Add("TAI", MiroZa.quaviRel.Trading.Exchange.TWSE);
              dictionary.Add("TAII", MiroZa.quaviRel.Trading.Exchange.TWSE);
              dictionary.Add("TAF", MiroZa.quaviRel.Trading.Exchange.TASE);
              dictionary.Add("TAE", MiroZa.quaviRel.Trading.Exchange.TASE);
              dictionary.Add("TAEI", MiroZa.quaviRel.Trading.Exchange.TASE);
              dictionary.Add("SET", MiroZa.quaviRel.Trading.Exchange.SET);
              dictionary.Add("SETI", MiroZa.quaviRel.Trading.Exchange.SET);
              dictionary.Add("TCM", MiroZa.quaviRel.Trading.Exchange.TOCOM);
              dictionary.Add("TGE", MiroZa.quaviRel.Trading.Exchange.TOCOM);
              dictionary.Add("TFX", MiroZa.quaviRel.Trading.Exchange.TFX);
              dictionary.Add("TSE", MiroZa.quaviRel.Trading.Exchange.TSE);
              dictionary.Add("TSEI", MiroZa.quaviRel.Trading.Exchange.TSE);
              dictionary.Add("TPX", MiroZa.quaviRel.Trading.Exchange.TSE);
              dictionary.Add("TC", MiroZa.quaviRel.Trading.Exchange.TSX);
              dictionary.Add("TSXI", MiroZa.quaviRel.Trading.Exchange.TSX);
              dictionary.Add("TUR", MiroZa.quaviRel.Trading.Exchange.TURQUOISE);
              dictionary.Add("UKR", MiroZa.quaviRel.Trading.Exchange.UKRAINIAN_SE);
              dictionary.Add("UKRI", MiroZa.quaviRel.Trading.Exchange.UKRAINIAN_SE);
              dictionary.Add("VFO", MiroZa.quaviRel.Trading.Exchange.WBAG);
              dictionary.Add("VIE", MiroZa.quaviRel.Trading.Exchange.WBAG);
              dictionary.Add("VIEI", MiroZa.quaviRel.Trading.Exchange.WBAG);
              dictionary.Add("VOT", MiroZa.quaviRel.Trading.Exchange.WBAG);
              dictionary.Add("WAR", MiroZa.quaviRel.Trading.Exchange.WSE);
              dictionary.Add("WARI", MiroZa.quaviRel.Trading.Exchange.WSE);
              dictionary.Add("WSF", MiroZa.quaviRel.Trading.Exchange.WSE);
              dictionary.Add("XES", MiroZa.quaviRel.Trading.Exchange.XETRA_EU);
              dictionary.Add("XIM", MiroZa.quaviRel.Trading.Exchange.XETRA_INTL);
              dictionary.Add("XUS", MiroZa.quaviRel.Trading.Exchange.XETRA_US);
            return dictionary;
        }

        private static readonly IDictionary<string, string> s_shortCodesMap = initShortCodes();

        // Futures month codes, January to December.
        const string MonthCodes = "FGHJKMNQUVXZ";

        private static readonly Regex s_futureText = new Regex(@"^\s*(?<root>[A-Z0-9]+)\s+(?<month>[FGHJKMNQUVXZ])(?<year>[0-9]{2})(\s*(?<putCall>[CP])(?<strike>[0-9]+(\.[0-9]+)?))?\s*$");

        private static readonly IDictionary<string, MiroZa.quaviRel.Trading.Exchange> s_exchangesMap = initExchangesMap(); 
    }
}
