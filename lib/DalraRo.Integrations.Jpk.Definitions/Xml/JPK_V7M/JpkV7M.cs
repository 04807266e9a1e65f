// Replacement for the maker's JPK definitions library, which no registry serves.
using System;
using System.Xml.Serialization;

namespace DalraRo.Integrations.Jpk.Definitions.Xml.JPK_V7M
{
    /// <summary>
    /// JPK_V7M (1): the monthly VAT register with the declaration.
    /// </summary>
    public class JPK
    {
        /// <summary>
        /// XmlSerializer writes these as child elements in their declared order, so reordering the
        /// properties reorders the XML.
        /// </summary>
        public JPKNaglowek Naglowek { get; set; }
        public JPKPodmiot1 Podmiot1 { get; set; }
        /// <summary>
        /// When null, the declaration element is left out.
        /// </summary>
        public JPKDeklaracja Deklaracja { get; set; }
        public JPKEwidencja Ewidencja { get; set; }
    }

    public class JPKNaglowek
    {
        /// <summary>
        /// A new TNaglowekKodFormularza already holds its attributes and text, so assigning an
        /// instance is enough.
        /// </summary>
        public TNaglowekKodFormularza KodFormularza { get; set; }
        public sbyte WariantFormularza { get; set; }
        /// <summary>
        /// No DataType is given, so the date and the time of day are written, unlike the date-only
        /// fields of the register rows.
        /// </summary>
        public DateTime DataWytworzeniaJPK { get; set; }
        public TNaglowekCelZlozenia CelZlozenia { get; set; }
        public TKodUS KodUrzedu { get; set; }
        /// <summary>
        /// Written under the gYear data type. The string carries the year, such as "2024", and
        /// Miesiac carries the month as a number.
        /// </summary>
        [XmlElement(DataType = "gYear")]
        public string Rok { get; set; }
        public sbyte Miesiac { get; set; }
    }

    public class TNaglowekKodFormularza
    {
        /// <summary>
        /// The preset values let the header form code serialize without being filled in. The
        /// declaration form code class below has no such defaults.
        /// </summary>
        [XmlAttribute]
        public string kodSystemowy { get; set; } = "JPK_V7M (1)";
        [XmlAttribute]
        public string wersjaSchemy { get; set; } = "1-2E";
        [XmlText]
        public string Value { get; set; } = "JPK_VAT";
    }

    public class TNaglowekCelZlozenia
    {
        /// <summary>
        /// poz is preset, so only Value needs setting; the sbyte becomes the element text.
        /// </summary>
        [XmlAttribute]
        public string poz { get; set; } = "P_7";
        [XmlText]
        public sbyte Value { get; set; }
    }

    public class JPKPodmiot1
    {
        /// <summary>
        /// Item is typed object so the element name can follow the runtime type. Only
        /// TPodmiotDowolnyBezAdresuOsobaNiefizyczna is mapped, as OsobaNiefizyczna, and
        /// XmlSerializer throws InvalidOperationException for any other type.
        /// </summary>
        [XmlElement("OsobaNiefizyczna", typeof(TPodmiotDowolnyBezAdresuOsobaNiefizyczna))]
        public object Item { get; set; }
    }

    /// <summary>
    /// A subject without an address: tax number, full name and e-mail.
    /// </summary>
    public class TPodmiotDowolnyBezAdresuOsobaNiefizyczna
    {
        public string NIP { get; set; }
        public string PelnaNazwa { get; set; }
        public string Email { get; set; }
    }

    public class JPKDeklaracja
    {
        public JPKDeklaracjaNaglowek Naglowek { get; set; }
        public JPKDeklaracjaPozycjeSzczegolowe PozycjeSzczegolowe { get; set; }
        /// <summary>
        /// A plain decimal with no Specified flag, so it is written on every declaration, as 0 when
        /// unset.
        /// </summary>
        public decimal Pouczenia { get; set; }
    }

    public class JPKDeklaracjaNaglowek
    {
        public JPKDeklaracjaNaglowekKodFormularzaDekl KodFormularzaDekl { get; set; }
        public sbyte WariantFormularzaDekl { get; set; }
    }

    public class JPKDeklaracjaNaglowekKodFormularzaDekl
    {
        /// <summary>
        /// None of these attributes has a default, and a null string attribute is left out of the
        /// XML entirely.
        /// </summary>
        [XmlAttribute]
        public string kodSystemowy { get; set; }
        [XmlAttribute]
        public string kodPodatku { get; set; }
        [XmlAttribute]
        public string rodzajZobowiazania { get; set; }
        [XmlAttribute]
        public string wersjaSchemy { get; set; }
        [XmlText]
        public TKodFormularzaVAT7 Value { get; set; }
    }

    public enum TKodFormularzaVAT7
    {
        /// <summary>
        /// XmlEnum makes VAT_7 appear as VAT-7 in the element text.
        /// </summary>
        [XmlEnum("VAT-7")] VAT_7
    }

    /// <summary>
    /// Both positions are strings, so their numbers appear exactly as the caller formatted them.
    /// </summary>
    public class JPKDeklaracjaPozycjeSzczegolowe
    {
        public string P_38 { get; set; }
        public string P_51 { get; set; }
    }

    public class JPKEwidencja
    {
        /// <summary>
        /// XmlElement on an array writes each row as its own SprzedazWiersz element directly under
        /// Ewidencja, with no wrapper; a null array writes none.
        /// </summary>
        [XmlElement("SprzedazWiersz")]
        public JPKEwidencjaSprzedazWiersz[] SprzedazWiersz { get; set; }
        /// <summary>
        /// The sales control block sits between the sale rows and the purchase rows, following
        /// declaration order.
        /// </summary>
        public JPKEwidencjaSprzedazCtrl SprzedazCtrl { get; set; }
        [XmlElement("ZakupWiersz")]
        public JPKEwidencjaZakupWiersz[] ZakupWiersz { get; set; }
        public JPKEwidencjaZakupCtrl ZakupCtrl { get; set; }
    }

    /// <summary>
    /// A value field paired with an XmlIgnore bool named after it plus "Specified" is written only
    /// when that bool is true. The bool defaults to false, so setting the value alone leaves the
    /// element out.
    /// </summary>
    public class JPKEwidencjaSprzedazWiersz
    {
        /// <summary>
        /// The row number is text, formatted by the caller.
        /// </summary>
        public string LpSprzedazy { get; set; }
        public string NrKontrahenta { get; set; }
        public string NazwaKontrahenta { get; set; }
        public string DowodSprzedazy { get; set; }
        /// <summary>
        /// The date DataType writes only the date part, dropping any time of day on the DateTime.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime DataWystawienia { get; set; }
        /// <summary>
        /// Unlike DataWystawienia, this is written only when DataSprzedazySpecified is true.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime DataSprzedazy { get; set; }
        [XmlIgnore]
        public bool DataSprzedazySpecified { get; set; }
        /// <summary>
        /// Without TypDokumentuSpecified set, the element is absent.
        /// </summary>
        public TDowoduSprzedazy TypDokumentu { get; set; }
        [XmlIgnore]
        public bool TypDokumentuSpecified { get; set; }
        /// <summary>
        /// Each GTU marker needs both the value and its flag, for example GTU_01 = 1 with
        /// GTU_01Specified = true.
        /// </summary>
        public sbyte GTU_01 { get; set; }
        [XmlIgnore]
        public bool GTU_01Specified { get; set; }
        public sbyte GTU_02 { get; set; }
        [XmlIgnore]
        public bool GTU_02Specified { get; set; }
        public sbyte GTU_03 { get; set; }
        [XmlIgnore]
        public bool GTU_03Specified { get; set; }
        public sbyte GTU_04 { get; set; }
        [XmlIgnore]
        public bool GTU_04Specified { get; set; }
        public sbyte GTU_05 { get; set; }
        [XmlIgnore]
        public bool GTU_05Specified { get; set; }
        public sbyte GTU_06 { get; set; }
        [XmlIgnore]
        public bool GTU_06Specified { get; set; }
        public sbyte GTU_07 { get; set; }
        [XmlIgnore]
        public bool GTU_07Specified { get; set; }
        public sbyte GTU_08 { get; set; }
        [XmlIgnore]
        public bool GTU_08Specified { get; set; }
        public sbyte GTU_09 { get; set; }
        [XmlIgnore]
        public bool GTU_09Specified { get; set; }
        public sbyte GTU_10 { get; set; }
        [XmlIgnore]
        public bool GTU_10Specified { get; set; }
        public sbyte GTU_11 { get; set; }
        [XmlIgnore]
        public bool GTU_11Specified { get; set; }
        public sbyte GTU_12 { get; set; }
        [XmlIgnore]
        public bool GTU_12Specified { get; set; }
        public sbyte GTU_13 { get; set; }
        [XmlIgnore]
        public bool GTU_13Specified { get; set; }
        /// <summary>
        /// The procedure markers SW through MPP follow the same value-plus-flag rule as the GTU
        /// markers.
        /// </summary>
        public sbyte SW { get; set; }
        [XmlIgnore]
        public bool SWSpecified { get; set; }
        public sbyte EE { get; set; }
        [XmlIgnore]
        public bool EESpecified { get; set; }
        public sbyte TP { get; set; }
        [XmlIgnore]
        public bool TPSpecified { get; set; }
        public sbyte TT_WNT { get; set; }
        [XmlIgnore]
        public bool TT_WNTSpecified { get; set; }
        public sbyte TT_D { get; set; }
        [XmlIgnore]
        public bool TT_DSpecified { get; set; }
        public sbyte MR_T { get; set; }
        [XmlIgnore]
        public bool MR_TSpecified { get; set; }
        public sbyte MR_UZ { get; set; }
        [XmlIgnore]
        public bool MR_UZSpecified { get; set; }
        public sbyte I_42 { get; set; }
        [XmlIgnore]
        public bool I_42Specified { get; set; }
        public sbyte I_63 { get; set; }
        [XmlIgnore]
        public bool I_63Specified { get; set; }
        public sbyte B_SPV { get; set; }
        [XmlIgnore]
        public bool B_SPVSpecified { get; set; }
        public sbyte B_SPV_DOSTAWA { get; set; }
        [XmlIgnore]
        public bool B_SPV_DOSTAWASpecified { get; set; }
        public sbyte B_MPV_PROWIZJA { get; set; }
        [XmlIgnore]
        public bool B_MPV_PROWIZJASpecified { get; set; }
        public sbyte MPP { get; set; }
        [XmlIgnore]
        public bool MPPSpecified { get; set; }
        /// <summary>
        /// The K_ amounts are decimals under the same rule: K_19 = 23 with K_19Specified false is
        /// not written at all.
        /// </summary>
        public decimal K_16 { get; set; }
        [XmlIgnore]
        public bool K_16Specified { get; set; }
        public decimal K_18 { get; set; }
        [XmlIgnore]
        public bool K_18Specified { get; set; }
        public decimal K_19 { get; set; }
        [XmlIgnore]
        public bool K_19Specified { get; set; }
        public decimal K_20 { get; set; }
        [XmlIgnore]
        public bool K_20Specified { get; set; }
        public decimal K_24 { get; set; }
        [XmlIgnore]
        public bool K_24Specified { get; set; }
        public decimal K_26 { get; set; }
        [XmlIgnore]
        public bool K_26Specified { get; set; }
        public decimal K_28 { get; set; }
        [XmlIgnore]
        public bool K_28Specified { get; set; }
        public decimal K_30 { get; set; }
        [XmlIgnore]
        public bool K_30Specified { get; set; }
        public decimal K_32 { get; set; }
        [XmlIgnore]
        public bool K_32Specified { get; set; }
        public decimal K_33 { get; set; }
        [XmlIgnore]
        public bool K_33Specified { get; set; }
        public decimal K_34 { get; set; }
        [XmlIgnore]
        public bool K_34Specified { get; set; }
        public decimal K_35 { get; set; }
        [XmlIgnore]
        public bool K_35Specified { get; set; }
        public decimal K_36 { get; set; }
        [XmlIgnore]
        public bool K_36Specified { get; set; }
    }

    public enum TDowoduSprzedazy
    {
        Item1,
        Item2
    }

    public class JPKEwidencjaSprzedazCtrl
    {
        /// <summary>
        /// The row count is a string; PodatekNalezny has no flag and is written on every register.
        /// </summary>
        public string LiczbaWierszySprzedazy { get; set; }
        public decimal PodatekNalezny { get; set; }
    }

    /// <summary>
    /// Purchase rows follow the sale-row rules: DataZakupu is written in every case, while
    /// DataWplywu and each K_ amount appear only with their flags.
    /// </summary>
    public class JPKEwidencjaZakupWiersz
    {
        public string LpZakupu { get; set; }
        public string NrDostawcy { get; set; }
        public string NazwaDostawcy { get; set; }
        public string DowodZakupu { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataZakupu { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataWplywu { get; set; }
        [XmlIgnore]
        public bool DataWplywuSpecified { get; set; }
        public decimal K_41 { get; set; }
        [XmlIgnore]
        public bool K_41Specified { get; set; }
        public decimal K_42 { get; set; }
        [XmlIgnore]
        public bool K_42Specified { get; set; }
        public decimal K_43 { get; set; }
        [XmlIgnore]
        public bool K_43Specified { get; set; }
        public decimal K_44 { get; set; }
        [XmlIgnore]
        public bool K_44Specified { get; set; }
        public decimal K_45 { get; set; }
        [XmlIgnore]
        public bool K_45Specified { get; set; }
        public decimal K_46 { get; set; }
        [XmlIgnore]
        public bool K_46Specified { get; set; }
        public decimal K_47 { get; set; }
        [XmlIgnore]
        public bool K_47Specified { get; set; }
    }

    public class JPKEwidencjaZakupCtrl
    {
        /// <summary>
        /// Same shape as the sales control block: the count as text and the tax total as an
        /// unflagged decimal.
        /// </summary>
        public string LiczbaWierszyZakupow { get; set; }
        public decimal PodatekNaliczony { get; set; }
    }
}
