// Replacement for the maker's JPK definitions library, which no registry serves.

namespace DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa4
{
    /// <summary>
    /// ISO 4217 currency codes.
    /// </summary>
    public enum TKodWaluty
    {
        /// <summary>
        /// Enums whose member names become the XML text of the JPK_FA (4) currency and EU country
        /// fields, because XmlSerializer writes an enum's name, not its number.
        /// </summary>
        AED, AFN, ALL, AMD, ANG, AOA, ARS, AUD, AWG, AZN, BAM, BBD, BDT, BGN, BHD, BIF, BMD, BND, BOB, BOV,
        BRL, BSD, BTN, BWP, BYN, BYR, BZD, CAD, CDF, CHE, CHF, CHW, CLF, CLP, CNY, COP, COU, CRC, CUC, CUP,
        CVE, CZK, DJF, DKK, DOP, DZD, EGP, ERN, ETB, EUR, FJD, FKP, GBP, GEL, GGP, GHS, GIP, GMD, GNF, GTQ,
        GYD, HKD, HNL, HRK, HTG, HUF, IDR, ILS, IMP, INR, IQD, IRR, ISK, JEP, JMD, JOD, JPY, KES, KGS, KHR,
        KMF, KPW, KRW, KWD, KYD, KZT, LAK, LBP, LKR, LRD, LSL, LTL, LYD, MAD, MDL, MGA, MKD, MMK, MNT, MOP,
        MRO, MRU, MUR, MVR, MWK, MXN, MXV, MYR, MZN, NAD, NGN, NIO, NOK, NPR, NZD, OMR, PAB, PEN, PGK, PHP,
        PKR, PLN, PYG, QAR, RON, RSD, RUB, RWF, SAR, SBD, SCR, SDG, SEK, SGD, SHP, SLL, SOS, SRD, SSP, STD,
        SVC, SYP, SZL, THB, TJS, TMT, TND, TOP, TRY, TTD, TVD, TWD, TZS, UAH, UGX, USD, USN, UYI, UYU, UZS,
        VEF, VND, VUV, WST, XAF, XAG, XAU, XBA, XBB, XBC, XBD, XCD, XDR, XOF, XPD, XPF, XPT, XSU, XUA, XXX,
        YER, ZAR, ZMW, ZWL
    }

    /// <summary>
    /// Codes of the EU member states.
    /// </summary>
    public enum TKodyKrajowUE
    {
        /// <summary>
        /// Members are numbered from zero in declaration order, so an unset value is AT, just as an
        /// unset TKodWaluty is AED. Inserting a member renumbers the later ones but leaves their
        /// XML text unchanged.
        /// </summary>
        AT, BE, BG, CY, CZ, DE, DK, EE, EL, ES, FI, FR, HR, HU, IE, IT, LT, LU, LV, MT, NL, PL, PT, RO, SE, SI, SK, XI
    }
}
