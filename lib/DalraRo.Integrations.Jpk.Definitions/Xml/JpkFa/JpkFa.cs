// Replacement for the maker's JPK definitions library, which no registry serves.
using System;
using System.Xml.Serialization;

namespace DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa
{
    /// <summary>
    /// JPK_FA (1): the invoices of a period.
    /// </summary>
    public class JPK
    {
        /// <summary>
        /// Declaration order sets the element order: header, subject, invoices, invoice control,
        /// rates, rows and row control.
        /// </summary>
        public JPKNaglowek Naglowek { get; set; }
        public JPKPodmiot1 Podmiot1 { get; set; }
        [XmlElement("Faktura")]
        public JPKFaktura[] Faktura { get; set; }
        public JPKFakturaCtrl FakturaCtrl { get; set; }
        /// <summary>
        /// A new JPKStawkiPodatku already holds the five rates, so assigning an instance writes
        /// them.
        /// </summary>
        public JPKStawkiPodatku StawkiPodatku { get; set; }
        /// <summary>
        /// Rows form a separate flat list of repeated elements and are not nested inside each
        /// invoice.
        /// </summary>
        [XmlElement("FakturaWiersz")]
        public JPKFakturaWiersz[] FakturaWiersz { get; set; }
        public JPKFakturaWierszCtrl FakturaWierszCtrl { get; set; }
    }

    public class JPKNaglowek
    {
        public TNaglowekKodFormularza KodFormularza { get; set; }
        public sbyte WariantFormularza { get; set; }
        /// <summary>
        /// Here CelZlozenia is a bare sbyte element, unlike the attribute-carrying element in
        /// JPK_V7M.
        /// </summary>
        public sbyte CelZlozenia { get; set; }
        /// <summary>
        /// Written with date and time, while DataOd and DataDo below write only the date.
        /// </summary>
        public DateTime DataWytworzeniaJPK { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataOd { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataDo { get; set; }
        public currCode_Type DomyslnyKodWaluty { get; set; }
        public TKodUS KodUrzedu { get; set; }
    }

    public class TNaglowekKodFormularza
    {
        [XmlAttribute]
        public string kodSystemowy { get; set; } = "JPK_FA (1)";
        [XmlAttribute]
        public string wersjaSchemy { get; set; } = "1-0";
        [XmlText]
        public string Value { get; set; } = "JPK_FA";
    }

    public class JPKPodmiot1
    {
        public TIdentyfikatorOsobyNiefizycznej IdentyfikatorPodmiotu { get; set; }
        public TAdresPolski AdresPodmiotu { get; set; }
    }

    /// <summary>
    /// Value fields without a Specified partner are written on every invoice, including zeros and
    /// false: the P_13 and P_14 amounts, P_15, the bool flags and RodzajFaktury.
    /// </summary>
    public class JPKFaktura
    {
        [XmlElement(DataType = "date")]
        public DateTime P_1 { get; set; }
        public string P_2A { get; set; }
        public string P_3A { get; set; }
        public string P_3B { get; set; }
        public string P_3C { get; set; }
        public string P_3D { get; set; }
        /// <summary>
        /// P_4A is written on every invoice, while P_5A and P_5B appear only with their flags.
        /// </summary>
        public MSCountryCode_Type P_4A { get; set; }
        public string P_4B { get; set; }
        public MSCountryCode_Type P_5A { get; set; }
        /// <summary>
        /// XmlSerializer honours a Specified flag on a string member too, so P_5B stays out while
        /// P_5BSpecified is false, even when it holds text.
        /// </summary>
        [XmlIgnore]
        public bool P_5ASpecified { get; set; }
        public string P_5B { get; set; }
        [XmlIgnore]
        public bool P_5BSpecified { get; set; }
        /// <summary>
        /// Date-only, and written only when P_6Specified is true.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime P_6 { get; set; }
        [XmlIgnore]
        public bool P_6Specified { get; set; }
        /// <summary>
        /// The P_13_n and P_14_n pairs for the first three rates are written in every case, so an
        /// unused rate shows 0.
        /// </summary>
        public decimal P_13_1 { get; set; }
        public decimal P_14_1 { get; set; }
        public decimal P_13_2 { get; set; }
        public decimal P_14_2 { get; set; }
        public decimal P_13_3 { get; set; }
        public decimal P_14_3 { get; set; }
        public decimal P_13_6 { get; set; }
        [XmlIgnore]
        public bool P_13_6Specified { get; set; }
        public decimal P_13_7 { get; set; }
        [XmlIgnore]
        public bool P_13_7Specified { get; set; }
        public decimal P_15 { get; set; }
        /// <summary>
        /// The bools are written as true or false on every invoice.
        /// </summary>
        public bool P_16 { get; set; }
        public bool P_17 { get; set; }
        public bool P_18 { get; set; }
        public bool P_19 { get; set; }
        public string P_19A { get; set; }
        public string P_19B { get; set; }
        public string P_19C { get; set; }
        public bool P_23 { get; set; }
        public bool P_106E_2 { get; set; }
        public bool P_106E_3 { get; set; }
        public string P_106E_3A { get; set; }
        /// <summary>
        /// Written by member name, as VAT or KOREKTA.
        /// </summary>
        public JPKFakturaRodzajFaktury RodzajFaktury { get; set; }
        public string PrzyczynaKorekty { get; set; }
        public string NrFaKorygowanej { get; set; }
        public string OkresFaKorygowanej { get; set; }
    }

    public enum JPKFakturaRodzajFaktury
    {
        VAT,
        KOREKTA
    }

    public class JPKFakturaCtrl
    {
        /// <summary>
        /// The invoice count is text; WartoscFaktur has no flag.
        /// </summary>
        public string LiczbaFaktur { get; set; }
        public decimal WartoscFaktur { get; set; }
    }

    /// <summary>
    /// The schema's fixed tax rates.
    /// </summary>
    public class JPKStawkiPodatku
    {
        /// <summary>
        /// Rates are fractions, so 23% is 0.23, while FakturaWierszDto.procent_vat holds 23 for the
        /// same rate.
        /// </summary>
        public decimal Stawka1 { get; set; } = 0.23m;
        public decimal Stawka2 { get; set; } = 0.08m;
        public decimal Stawka3 { get; set; } = 0.05m;
        /// <summary>
        /// Stawka4 and Stawka5 both default to 0.00.
        /// </summary>
        public decimal Stawka4 { get; set; } = 0.00m;
        public decimal Stawka5 { get; set; } = 0.00m;
    }

    /// <summary>
    /// No field of a row here has a Specified flag, so every field is written for each row.
    /// </summary>
    public class JPKFakturaWiersz
    {
        public string P_2B { get; set; }
        public string P_7 { get; set; }
        public string P_8A { get; set; }
        public decimal P_8B { get; set; }
        public decimal P_9A { get; set; }
        public decimal P_9B { get; set; }
        public decimal P_10 { get; set; }
        public decimal P_11 { get; set; }
        public decimal P_11A { get; set; }
        /// <summary>
        /// Because Item23 is the enum's zero value and there is no flag, an unset P_12 serializes
        /// as 23.
        /// </summary>
        public JPKFakturaWierszP_12 P_12 { get; set; }
    }

    public enum JPKFakturaWierszP_12
    {
        /// <summary>
        /// The XmlEnum names put bare rate digits in the XML; zw has no attribute and is written by
        /// its name.
        /// </summary>
        [XmlEnum("23")] Item23,
        [XmlEnum("22")] Item22,
        [XmlEnum("8")] Item8,
        [XmlEnum("7")] Item7,
        [XmlEnum("5")] Item5,
        [XmlEnum("4")] Item4,
        [XmlEnum("3")] Item3,
        [XmlEnum("0")] Item0,
        zw
    }

    public class JPKFakturaWierszCtrl
    {
        /// <summary>
        /// Same pattern as the invoice control block: the count as text and the sum as a decimal.
        /// </summary>
        public string LiczbaWierszyFaktur { get; set; }
        public decimal WartoscWierszyFaktur { get; set; }
    }
}
