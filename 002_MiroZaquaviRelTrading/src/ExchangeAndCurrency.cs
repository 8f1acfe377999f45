namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Specifies exchanges supported by velleMex.
    /// </summary>
    public enum Exchange
    {
        /// <summary>
        /// AMEX - American Stock Exchange.
        /// </summary>
        AMEX,

        /// <summary>
        /// ARCA - Archipelago.
        /// </summary>
        ARCA,

        MYX,

        /// <summary>
        /// Brazilian Mercantil and Futures (BMF).
        /// </summary>
        BMF,

        /// <summary>
        /// Chicago Board of Trade (CBOT).
        /// </summary>
        CBOT,

        /// <summary>
        /// CBOE Futures Exchange (CFE).
        /// </summary>
        CFE,

        /// <summary>
        /// Chicago Mercantil Exchange (CME).
        /// </summary>
        CME,

        /// <summary>
        /// Commodities Exchange (COMEX).
        /// </summary>
        COMEX,

        /// <summary>
        /// EUREX.
        /// </summary>
        EUREX,

        /// <summary>
        /// IntercontinentalExchange (ICE).
        /// </summary>
        ICE,

        /// <summary>
        /// Kansas City Board of Trade (KCBT).
        /// </summary>
        KCBT,

        /// <summary>
        /// The London International Financial Futures and Options 
        /// Exchange (LIFFE) European market.
        /// </summary>
        LIFFEEUR,

        /// <summary>
        /// The London International Financial Futures and Options 
        /// Exchange (LIFFE) United States market.
        /// </summary>
        LIFFEUS,

        /// <summary>
        /// London Metals Exchange (LME).
        /// </summary>
        LME,

        /// <summary>
        /// Minneapolis Grain Exchange (MGE).
        /// </summary>
        MGE,

        /// <summary>
        /// New York Mercantil Exchange (NYMEX).
        /// </summary>
        NYMEX,

        /// <summary>
        /// New York Stock Exchange (NYSE).
        /// </summary>
        NYSE,
        
        /// <summary>
        /// OneChicago.
        /// </summary>
        ONE,

        /// <summary>
        /// Athens Stock Exchange.
        /// </summary>
        ATHEX,

        /// <summary>
        /// Australian Stock Exchange.
        /// </summary>
        ASX,

        /// <summary>
        /// BATS Europe.
        /// </summary>
        BATS_EUROPE,

        /// <summary>
        /// BATS.
        /// </summary>
        BATS,

        /// <summary>
        /// BOAT.
        /// </summary>
        BOAT,

        /// <summary>
        /// Bobay Stock Exchange.
        /// </summary>
        BSE,

        /// <summary>
        /// Berlin Stock Exchange.
        /// </summary>
        BSSE,

        /// <summary>
        /// Brazil Sao Paulo.
        /// </summary>
        BRAZIL_SOMA,

        /// <summary>
        /// Bucharest BVB BSE.
        /// </summary>
        BVB,

        /// <summary>
        /// Budapest.
        /// </summary>
        BUDAPEST_SE,

        /// <summary>
        /// Burgundy.
        /// </summary>
        BURGUNDY,

        /// <summary>
        /// Chi-X Europe.
        /// </summary>
        CHIX_EUROPE,

        /// <summary>
        /// Cyprus Stock Exchange (CSE).
        /// </summary>
        CYPRUS_SE,
        
        /// <summary>
        /// Dalian Commodity Exchange.
        /// </summary>
        DCE,

        /// <summary>
        /// Deutsche Borse AG Frankfurt Germany.
        /// </summary>
        DBAG,
        
        /// <summary>
        /// Hanoi Stock Exchange.
        /// </summary>
        HNX,
        
        /// <summary>
        /// Hong Kong Stock Exchange.
        /// </summary>
        HKE,

        /// <summary>
        /// Indonesia Stock Exchange.
        /// </summary>
        IDX,

        /// <summary>
        /// Dublin Irish Stock Exchange.
        /// </summary>
        IRISH_SE,

        /// <summary>
        /// Italian Exchange.
        /// </summary>
        BORSA_ITALIANA,
        
        /// <summary>
        /// Japan JASDAQ.
        /// </summary>
        JASDAQ,

        /// <summary>
        /// Johanesberge Stock Exchange.
        /// </summary>
        JSE,

        /// <summary>
        /// Korean Stock Exchange.
        /// </summary>
        KRX,
        
        /// <summary>
        /// Kosdaq.
        /// </summary>
        KOSDAQ,

        /// <summary>
        /// London Stock Exchange.
        /// </summary>
        LSE,

        /// <summary>
        /// Luxemburg Stock Exchange.
        /// </summary>
        LUX,

        /// <summary>
        /// Madrid Stock Exchange.
        /// </summary>
        BOLSA_MADRID,

        /// <summary>
        /// Spanish Derivatives Exchange.
        /// </summary>
        MEFF,

        /// <summary>
        /// Mexican Exchange.
        /// </summary>
        BMV,
        
        /// <summary>
        /// Malaysia Stock Exchange.
        /// </summary>
        MX,
        
        /// <summary>
        /// MTS OTC Public Sector Debt Market.
        /// </summary>
        MTS_GROUP,
        
        /// <summary>
        /// Nagoya Stock Exchange.
        /// </summary>
        NAGOYA_SE,

        /// <summary>
        /// NON-US Stocks OTC Bulletin Board.
        /// </summary>
        OTCBB,

        /// <summary>
        /// NASDAQ.
        /// </summary>
        NASDAQ,

        /// <summary>
        /// National Stock Exchange of India.
        /// </summary>
        NSE,

        /// <summary>
        /// New Zealand Stock Exchange.
        /// </summary>
        NZX,

        /// <summary>
        /// INET NORDIC Exchange.
        /// </summary>
        NAE,

        /// <summary>
        /// Euronext.
        /// </summary>
        EURONEXT,

        /// <summary>
        /// OMX Baltic.
        /// </summary>
        OMX_BALTIC,

        /// <summary>
        /// OMX Commodities.
        /// </summary>
        OMX_COMMODITIES,

        /// <summary>
        /// OMX Nordic Futures. DERIVATIVES.
        /// </summary>
        OMX_FUTURES,

        /// <summary>
        /// OMX Nordis.
        /// </summary>
        OMX_NORDIC,

        /// <summary>
        /// Japan Osaka Exchange.
        /// </summary>
        OSE,

        /// <summary>
        /// Oslo Stock Exchange.
        /// </summary>
        OSLO,
        
        /// <summary>
        /// Phillipine Stock Exchange (PSI).
        /// </summary>
        PSE,

        /// <summary>
        /// US Stocks OTC Pink Sheets.
        /// </summary>
        OTCPINK,

        /// <summary>
        /// Plus Markets FTSE Group.
        /// </summary>
        PLUS,

        /// <summary>
        /// Prague Stock Exchange.
        /// </summary>
        PRAGUE_SE,
        
        /// <summary>
        /// FORTS - Russian Futures Market - remaining liquid after MICEX.
        /// </summary>
        FORTS,
        
        /// <summary>
        /// RTS - Russian Stock Exchange - most liquid of Russian stock 
        /// markets after MICEX.
        /// </summary>
        RTS,

        /// <summary>
        /// Sao Paulo (Stock Exchange Brazil).
        /// </summary>
        BOVESPA,

        /// <summary>
        /// Shanghai Stock Exchange.
        /// </summary>
        SSE,

        /// <summary>
        /// Shenzhen Stock Exchange.
        /// </summary>
        SZSE,
        
        /// <summary>
        /// Singapore Exchange (SGX).
        /// </summary>
        SGX,

        /// <summary>
        /// Swiss Exchange.
        /// </summary>
        SIX,

        /// <summary>
        /// Taiwan Futures Exchange.
        /// </summary>
        TAIFEX,

        /// <summary>
        /// Taiwan OTC.
        /// </summary>
        GTSM,

        /// <summary>
        /// Taiwan Stock Exchange.
        /// </summary>
        TWSE,

        /// <summary>
        /// Israel.
        /// </summary>
        TASE,

        /// <summary>
        /// Thailand Stock Market.
        /// </summary>
        SET,

        /// <summary>
        /// Tokyo Commodity Exchange.
        /// </summary>
        TOCOM,

        /// <summary>
        /// Tokyo Financial Exchange.
        /// </summary>
        TFX,

        /// <summary>
        /// Tokyo Stock Exchange.
        /// </summary>
        TSE,
        
        /// <summary>
        /// Toronto Stock Exchange.
        /// </summary>
        TSX,
        
        /// <summary>
        /// Turquoise Europe.
        /// </summary>
        TURQUOISE,

        /// <summary>
        /// Ukraine.
        /// </summary>
        UKRAINIAN_SE,

        /// <summary>
        /// Vienna Stock Exchange.
        /// </summary>
        WBAG,
        
        /// <summary>
        /// Warsaw Stock Exchange.
        /// </summary>
        WSE,

        /// <summary>
        /// Deutsche Boerse AG (Aggregated Data).
        /// </summary>
        XETRA_EU,

        /// <summary>
        /// Deutsche Boerse AG Frankfurt Germany International.
        /// </summary>
        XETRA_INTL,

        /// <summary>
        /// Deutsche Boerse AG Frankfurt Germany United States.
        /// </summary>
        XETRA_US,
    }

    /// <summary>
    /// Specifies currency supported by velleMex.
    /// </summary>
    public enum Currency
    {
        Dollar,

        Euro,

        UnitedKingdomPound,

        IndianRupee,

        JapaneseYen,

        SouthAfricanRand,

        BrazilianReal,

        RussianRuble,
    }
}
