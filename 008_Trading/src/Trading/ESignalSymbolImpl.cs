using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Trading
{
    [DebuggerDisplay("{Type}, {Root}")]
    class ESignalSymbolImpl : MiroZa.quaviRel.Trading.IESignalSymbol
    {
        unsafe InputSymbol* m_symbol;
        string m_exchangeName;
        MiroZa.quaviRel.Trading.Exchange? m_exchange;
        bool m_disposed;

        public unsafe ESignalSymbolImpl(InputSymbol* symbol)
        {
            m_symbol = symbol;
            m_disposed = false;
            m_exchangeName = convertShortNameToLong(prepareExchangeName());
            m_exchange = prepareExchange();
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
                return PluginDataConverter.ConvertSymbolType(m_symbol->SymbolCategory);
            }
        }

        public virtual unsafe string Root
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return new string(m_symbol->Root);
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
                return new string(m_symbol->Contributor);
            }
        }

        public virtual unsafe string Description
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return new string(m_symbol->Description);
            }
        }

        public virtual unsafe string BaseCurrency
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return new string(m_symbol->BaseCurrency);
            }
        }

        public virtual unsafe string QuoteCurrency
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return new string(m_symbol->QuoteCurrency);
            }
        }

        public virtual unsafe int ExpirationDay
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->ExpirationDay;
            }
        }

        public virtual unsafe int ExpirationMonth
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->ExpirationMonth;
            }
        }

        public virtual unsafe int ExpirationYear
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->ExpirationYear;
            }
        }

        public virtual unsafe int ExpirationWeek
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->ExpirationWeek;
            }
        }

        public virtual unsafe double OptionStrike
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->OptionStrike;
            }
        }

        public virtual unsafe bool OptionIsPut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->OptionIsPut == 0 ? false : true;
            }
        }

        public virtual unsafe bool OptionIsCall
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->OptionIsCall == 0 ? false : true;
            }
        }

        public virtual unsafe int MinMovement
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->MinMovement;
            }
        }

        public virtual unsafe int MinMovement2
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->MinMovement2;
            }
        }

        public virtual unsafe int PriceScale
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                return m_symbol->PriceScale;
            }
        }

        public virtual unsafe IEnumerable<MiroZa.quaviRel.Trading.SpreadLeg> Legs
        {
            get
            {
                if (m_disposed)
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                var legs = new List<MiroZa.quaviRel.Trading.SpreadLeg>();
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
                return legs;
            }
        }


        unsafe string prepareExchangeName()
        {
            return SysStringLen(m_symbol->ExchangeShort) != 0 ? new string(m_symbol->ExchangeShort) : new string(m_symbol->ExchangeLong);
        }

        [DllImport("oleaut32.dll")]
        static extern unsafe uint SysStringLen(char* bstr);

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
              dictionary.Add("ARCX", MiroZa.quaviRel.Trading.Exchange.ARCX);
              dictionary.Add("BMD", MiroZa.quaviRel.Trading.Exchange.BMD);
              dictionary.Add("KLS", MiroZa.quaviRel.Trading.Exchange.BMD);
              dictionary.Add("KLSI", MiroZa.quaviRel.Trading.Exchange.BMD);
              dictionary.Add("BMF", MiroZa.quaviRel.Trading.Exchange.BMF);
              dictionary.Add("CBT", MiroZa.quaviRel.Trading.Exchange.CBT);
              dictionary.Add("CBTE", MiroZa.quaviRel.Trading.Exchange.CBT);
              dictionary.Add("ECBT", MiroZa.quaviRel.Trading.Exchange.CBT);
              dictionary.Add("CF", MiroZa.quaviRel.Trading.Exchange.CF);
              dictionary.Add("CFE", MiroZa.quaviRel.Trading.Exchange.CF);
              dictionary.Add("CME", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("CMEE", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("CMEG", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("CMG", MiroZa.quaviRel.Trading.Exchange.CME);
              dictionary.Add("COMX", MiroZa.quaviRel.Trading.Exchange.COMX);
              dictionary.Add("CMXG", MiroZa.quaviRel.Trading.Exchange.COMX);
              dictionary.Add("CMXE", MiroZa.quaviRel.Trading.Exchange.COMX);
              dictionary.Add("DTB", MiroZa.quaviRel.Trading.Exchange.DTB);
              dictionary.Add("EUX", MiroZa.quaviRel.Trading.Exchange.DTB);
              dictionary.Add("DT", MiroZa.quaviRel.Trading.Exchange.DTB);
              dictionary.Add("ICE", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("ICI", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("IPE", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("CEC", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("WCE", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("ICU", MiroZa.quaviRel.Trading.Exchange.ICE);
              dictionary.Add("KCBT", MiroZa.quaviRel.Trading.Exchange.KCBT);
              dictionary.Add("EIR", MiroZa.quaviRel.Trading.Exchange.EIR);
              dictionary.Add("ENC", MiroZa.quaviRel.Trading.Exchange.EIR);
              dictionary.Add("EEI", MiroZa.quaviRel.Trading.Exchange.EIR);
              dictionary.Add("NYL", MiroZa.quaviRel.Trading.Exchange.NYL);
              dictionary.Add("LME", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("LMS", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("LMM", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("LMP", MiroZa.quaviRel.Trading.Exchange.LME);
              dictionary.Add("MGE", MiroZa.quaviRel.Trading.Exchange.MGE);
              dictionary.Add("NYME", MiroZa.quaviRel.Trading.Exchange.NYME);
              dictionary.Add("NYMG", MiroZa.quaviRel.Trading.Exchange.NYME);
              dictionary.Add("NYMI", MiroZa.quaviRel.Trading.Exchange.NYME);
              dictionary.Add("GRN", MiroZa.quaviRel.Trading.Exchange.NYME);
              dictionary.Add("NYDS", MiroZa.quaviRel.Trading.Exchange.NYME);
              dictionary.Add("NYSE", MiroZa.quaviRel.Trading.Exchange.NYSE);
              dictionary.Add("NYI", MiroZa.quaviRel.Trading.Exchange.NYSE);
              dictionary.Add("NB", MiroZa.quaviRel.Trading.Exchange.NYSE);
              dictionary.Add("ONE", MiroZa.quaviRel.Trading.Exchange.ONE);
              dictionary.Add("1C", MiroZa.quaviRel.Trading.Exchange.ONE);
              dictionary.Add("AHX", MiroZa.quaviRel.Trading.Exchange.AHX);
              dictionary.Add("ATH", MiroZa.quaviRel.Trading.Exchange.AHX);
              dictionary.Add("ATHI", MiroZa.quaviRel.Trading.Exchange.AHX);
              dictionary.Add("ASX", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("ASXI", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("ASF", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("ASO", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("SFE", MiroZa.quaviRel.Trading.Exchange.ASX);
              dictionary.Add("BTE", MiroZa.quaviRel.Trading.Exchange.BTE);
              dictionary.Add("BATS", MiroZa.quaviRel.Trading.Exchange.BATS);
              dictionary.Add("BT", MiroZa.quaviRel.Trading.Exchange.BATS);
              dictionary.Add("BOA", MiroZa.quaviRel.Trading.Exchange.BOA);
              dictionary.Add("BOM", MiroZa.quaviRel.Trading.Exchange.BOM);
              dictionary.Add("BOMI", MiroZa.quaviRel.Trading.Exchange.BOM);
              dictionary.Add("BOF", MiroZa.quaviRel.Trading.Exchange.BOM);
              dictionary.Add("BRA", MiroZa.quaviRel.Trading.Exchange.BRA);
              dictionary.Add("BRAI", MiroZa.quaviRel.Trading.Exchange.BRA);
              dictionary.Add("SMA", MiroZa.quaviRel.Trading.Exchange.SMA);
              dictionary.Add("BVB", MiroZa.quaviRel.Trading.Exchange.BVB);
              dictionary.Add("BVBI", MiroZa.quaviRel.Trading.Exchange.BVB);
              dictionary.Add("BUD", MiroZa.quaviRel.Trading.Exchange.BUD);
              dictionary.Add("BUDI", MiroZa.quaviRel.Trading.Exchange.BUD);
              dictionary.Add("BUF", MiroZa.quaviRel.Trading.Exchange.BUD);
              dictionary.Add("BUR", MiroZa.quaviRel.Trading.Exchange.BUR);
              dictionary.Add("CHX", MiroZa.quaviRel.Trading.Exchange.CHX);
              dictionary.Add("CYS", MiroZa.quaviRel.Trading.Exchange.CYS);
              dictionary.Add("CYSI", MiroZa.quaviRel.Trading.Exchange.CYS);
              dictionary.Add("DCE", MiroZa.quaviRel.Trading.Exchange.DCE);
              dictionary.Add("DBG", MiroZa.quaviRel.Trading.Exchange.DBG);
              dictionary.Add("DBGI", MiroZa.quaviRel.Trading.Exchange.DBG);
              dictionary.Add("HNX", MiroZa.quaviRel.Trading.Exchange.HNX);
              dictionary.Add("HNXI", MiroZa.quaviRel.Trading.Exchange.HNX);
              dictionary.Add("HKF", MiroZa.quaviRel.Trading.Exchange.HKF);
              dictionary.Add("HKG", MiroZa.quaviRel.Trading.Exchange.HKF);
              dictionary.Add("JKT", MiroZa.quaviRel.Trading.Exchange.JKT);
              dictionary.Add("JKTI", MiroZa.quaviRel.Trading.Exchange.JKT);
              dictionary.Add("DUB", MiroZa.quaviRel.Trading.Exchange.DUB);
              dictionary.Add("DUBI", MiroZa.quaviRel.Trading.Exchange.DUB);
              dictionary.Add("IDM", MiroZa.quaviRel.Trading.Exchange.IDM);
              dictionary.Add("MIL", MiroZa.quaviRel.Trading.Exchange.IDM);
              dictionary.Add("MILI", MiroZa.quaviRel.Trading.Exchange.IDM);
              dictionary.Add("JAQ", MiroZa.quaviRel.Trading.Exchange.JAQ);
              dictionary.Add("JAQI", MiroZa.quaviRel.Trading.Exchange.JAQ);
              dictionary.Add("JSE", MiroZa.quaviRel.Trading.Exchange.JSE);
              dictionary.Add("KOR", MiroZa.quaviRel.Trading.Exchange.KOR);
              dictionary.Add("KORI", MiroZa.quaviRel.Trading.Exchange.KOR);
              dictionary.Add("KOQ", MiroZa.quaviRel.Trading.Exchange.KOQ);
              dictionary.Add("KOQI", MiroZa.quaviRel.Trading.Exchange.KOQ);
              dictionary.Add("LON", MiroZa.quaviRel.Trading.Exchange.LON);
              dictionary.Add("EEO", MiroZa.quaviRel.Trading.Exchange.LON);
              dictionary.Add("LSIN", MiroZa.quaviRel.Trading.Exchange.LON);
              dictionary.Add("LUX", MiroZa.quaviRel.Trading.Exchange.LUX);
              dictionary.Add("LUXI", MiroZa.quaviRel.Trading.Exchange.LUX);
              dictionary.Add("MAC", MiroZa.quaviRel.Trading.Exchange.MAC);
              dictionary.Add("MACI", MiroZa.quaviRel.Trading.Exchange.MAC);
              dictionary.Add("MRV", MiroZa.quaviRel.Trading.Exchange.MEF);
              dictionary.Add("MEF", MiroZa.quaviRel.Trading.Exchange.MEF);
              dictionary.Add("MEX", MiroZa.quaviRel.Trading.Exchange.MEX);
              dictionary.Add("MEXI", MiroZa.quaviRel.Trading.Exchange.MEX);
              dictionary.Add("MX", MiroZa.quaviRel.Trading.Exchange.MEXI);
              dictionary.Add("MXO", MiroZa.quaviRel.Trading.Exchange.MEXI);
              dictionary.Add("MTS", MiroZa.quaviRel.Trading.Exchange.MTS);
              dictionary.Add("NAG", MiroZa.quaviRel.Trading.Exchange.NAG);
              dictionary.Add("BB", MiroZa.quaviRel.Trading.Exchange.BB);
              dictionary.Add("NASD", MiroZa.quaviRel.Trading.Exchange.NASD);
              dictionary.Add("NQI", MiroZa.quaviRel.Trading.Exchange.NASD);
              dictionary.Add("NSE", MiroZa.quaviRel.Trading.Exchange.NSE);
              dictionary.Add("NSEI", MiroZa.quaviRel.Trading.Exchange.NSE);
              dictionary.Add("NSF", MiroZa.quaviRel.Trading.Exchange.NSE);
              dictionary.Add("NZX", MiroZa.quaviRel.Trading.Exchange.NZX);
              dictionary.Add("NZXI", MiroZa.quaviRel.Trading.Exchange.NZX);
              dictionary.Add("NAE", MiroZa.quaviRel.Trading.Exchange.NAE);
              dictionary.Add("EEB", MiroZa.quaviRel.Trading.Exchange.EEB);
              dictionary.Add("OMB", MiroZa.quaviRel.Trading.Exchange.OMB);
              dictionary.Add("OMBI", MiroZa.quaviRel.Trading.Exchange.OMB);
              dictionary.Add("OMC", MiroZa.quaviRel.Trading.Exchange.OMC);
              dictionary.Add("OMF", MiroZa.quaviRel.Trading.Exchange.OMF);
              dictionary.Add("OMX", MiroZa.quaviRel.Trading.Exchange.OMX);
              dictionary.Add("OMXI", MiroZa.quaviRel.Trading.Exchange.OMX);
              dictionary.Add("OFI", MiroZa.quaviRel.Trading.Exchange.OMX);
              dictionary.Add("OSE", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSEI", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSM", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSO", MiroZa.quaviRel.Trading.Exchange.OSE);
              dictionary.Add("OSF", MiroZa.quaviRel.Trading.Exchange.OSL);
              dictionary.Add("OSL", MiroZa.quaviRel.Trading.Exchange.OSL);
              dictionary.Add("OSLI", MiroZa.quaviRel.Trading.Exchange.OSL);
              dictionary.Add("PHS", MiroZa.quaviRel.Trading.Exchange.PHS);
              dictionary.Add("PHSI", MiroZa.quaviRel.Trading.Exchange.PHS);
              dictionary.Add("OT", MiroZa.quaviRel.Trading.Exchange.OT);
              dictionary.Add("OFX", MiroZa.quaviRel.Trading.Exchange.OFX);
              dictionary.Add("PRA", MiroZa.quaviRel.Trading.Exchange.PRA);
              dictionary.Add("PRAI", MiroZa.quaviRel.Trading.Exchange.PRA);
              dictionary.Add("RTF", MiroZa.quaviRel.Trading.Exchange.RTF);
              dictionary.Add("RTS", MiroZa.quaviRel.Trading.Exchange.RTS);
              dictionary.Add("RTSI", MiroZa.quaviRel.Trading.Exchange.RTS);
              dictionary.Add("BSP", MiroZa.quaviRel.Trading.Exchange.BSO);
              dictionary.Add("BSO", MiroZa.quaviRel.Trading.Exchange.BSO);
              dictionary.Add("BSPI", MiroZa.quaviRel.Trading.Exchange.BSO);
              dictionary.Add("SHG", MiroZa.quaviRel.Trading.Exchange.SHG);
              dictionary.Add("SHGI", MiroZa.quaviRel.Trading.Exchange.SHG);
              dictionary.Add("SHE", MiroZa.quaviRel.Trading.Exchange.SHE);
              dictionary.Add("SHEI", MiroZa.quaviRel.Trading.Exchange.SHE);
              dictionary.Add("SGX", MiroZa.quaviRel.Trading.Exchange.SGX);
              dictionary.Add("SES", MiroZa.quaviRel.Trading.Exchange.SGX);
              dictionary.Add("SESI", MiroZa.quaviRel.Trading.Exchange.SGX);
              dictionary.Add("SWX", MiroZa.quaviRel.Trading.Exchange.SWX);
              dictionary.Add("SWE", MiroZa.quaviRel.Trading.Exchange.SWX);
              dictionary.Add("SWXI", MiroZa.quaviRel.Trading.Exchange.SWX);
              dictionary.Add("TIX", MiroZa.quaviRel.Trading.Exchange.TIX);
              dictionary.Add("GTS", MiroZa.quaviRel.Trading.Exchange.GTS);
              dictionary.Add("GTSI", MiroZa.quaviRel.Trading.Exchange.GTS);
              dictionary.Add("TAI", MiroZa.quaviRel.Trading.Exchange.TAI);
              dictionary.Add("TAII", MiroZa.quaviRel.Trading.Exchange.TAI);
              dictionary.Add("TAF", MiroZa.quaviRel.Trading.Exchange.TAE);
              dictionary.Add("TAE", MiroZa.quaviRel.Trading.Exchange.TAE);
              dictionary.Add("TAEI", MiroZa.quaviRel.Trading.Exchange.TAE);
              dictionary.Add("SET", MiroZa.quaviRel.Trading.Exchange.SET);
              dictionary.Add("SETI", MiroZa.quaviRel.Trading.Exchange.SET);
              dictionary.Add("TCM", MiroZa.quaviRel.Trading.Exchange.TCM);
              dictionary.Add("TGE", MiroZa.quaviRel.Trading.Exchange.TCM);
              dictionary.Add("TFX", MiroZa.quaviRel.Trading.Exchange.TFX);
              dictionary.Add("TSE", MiroZa.quaviRel.Trading.Exchange.TSE);
              dictionary.Add("TSEI", MiroZa.quaviRel.Trading.Exchange.TSE);
              dictionary.Add("TPX", MiroZa.quaviRel.Trading.Exchange.TSE);
              dictionary.Add("TC", MiroZa.quaviRel.Trading.Exchange.TC);
              dictionary.Add("TSXI", MiroZa.quaviRel.Trading.Exchange.TC);
              dictionary.Add("TUR", MiroZa.quaviRel.Trading.Exchange.TUR);
              dictionary.Add("UKR", MiroZa.quaviRel.Trading.Exchange.UKR);
              dictionary.Add("UKRI", MiroZa.quaviRel.Trading.Exchange.UKR);
              dictionary.Add("VFO", MiroZa.quaviRel.Trading.Exchange.VIE);
              dictionary.Add("VIE", MiroZa.quaviRel.Trading.Exchange.VIE);
              dictionary.Add("VIEI", MiroZa.quaviRel.Trading.Exchange.VIE);
              dictionary.Add("VOT", MiroZa.quaviRel.Trading.Exchange.VIE);
              dictionary.Add("WAR", MiroZa.quaviRel.Trading.Exchange.WAR);
              dictionary.Add("WARI", MiroZa.quaviRel.Trading.Exchange.WAR);
              dictionary.Add("WSF", MiroZa.quaviRel.Trading.Exchange.WAR);
              dictionary.Add("XES", MiroZa.quaviRel.Trading.Exchange.XES);
              dictionary.Add("XIM", MiroZa.quaviRel.Trading.Exchange.XIM);
              dictionary.Add("XUS", MiroZa.quaviRel.Trading.Exchange.XUS);
            return dictionary;
        }

        private static readonly IDictionary<string, string> s_shortCodesMap = initShortCodes();

        private static readonly IDictionary<string, MiroZa.quaviRel.Trading.Exchange> s_exchangesMap = initExchangesMap(); 
    }
}
