// Replacement for the maker's JPK definitions library, which no registry serves.
using System;
using System.Xml.Serialization;

namespace DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag
{
    /// <summary>
    /// JPK_MAG (1): the receipts (PZ), releases (WZ) and issues (RW) of one depot.
    /// </summary>
    public class JPK
    {
        /// <summary>
        /// Maps the JPK_MAG (1) depot file onto classes for System.Xml.Serialization.XmlSerializer.
        /// One root JPK carries the header, the taxpayer, the depot name and three sections: PZ, WZ
        /// and RW. Each section holds a flat list of document headers, a separate flat list of item
        /// rows, and a control element with a count and a sum. The taxpayer uses the shared
        /// TIdentyfikatorOsobyNiefizycznej and TAdresPolski types. Nothing here computes or checks
        /// totals, so the caller fills them, and the serializer writes elements in declaration
        /// order.
        /// </summary>
        public TNaglowek Naglowek { get; set; }
        public JPKPodmiot1 Podmiot1 { get; set; }
        /// <summary>
        /// A single string, so each file covers a single depot.
        /// </summary>
        public string Magazyn { get; set; }
        /// <summary>
        /// A null section is left out of the XML entirely.
        /// </summary>
        public JPKPZ PZ { get; set; }
        public JPKWZ WZ { get; set; }
        public JPKRW RW { get; set; }
    }

    public class TNaglowek
    {
        public TNaglowekKodFormularza KodFormularza { get; set; }
        public sbyte WariantFormularza { get; set; }
        public sbyte CelZlozenia { get; set; }
        public DateTime DataWytworzeniaJPK { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataOd { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataDo { get; set; }
        /// <summary>
        /// This is the header's default currency, and the document headers below carry no currency
        /// of their own.
        /// </summary>
        public currCode_Type DomyslnyKodWaluty { get; set; }
        public TKodUS KodUrzedu { get; set; }
    }

    public class TNaglowekKodFormularza
    {
        [XmlAttribute]
        public string kodSystemowy { get; set; } = "JPK_MAG (1)";
        [XmlAttribute]
        public string wersjaSchemy { get; set; } = "1-0";
        [XmlText]
        public string Value { get; set; } = "JPK_MAG";
    }

    public class JPKPodmiot1
    {
        public TIdentyfikatorOsobyNiefizycznej IdentyfikatorPodmiotu { get; set; }
        public TAdresPolski AdresPodmiotu { get; set; }
    }

    public class JPKPZ
    {
        /// <summary>
        /// Headers and rows are separate repeated elements inside PZ, not nested in each other.
        /// </summary>
        [XmlElement("PZWartosc")]
        public JPKPZPZWartosc[] PZWartosc { get; set; }
        [XmlElement("PZWiersz")]
        public JPKPZPZWiersz[] PZWiersz { get; set; }
        public JPKPZPZCtrl PZCtrl { get; set; }
    }

    public class JPKPZPZWartosc
    {
        public string NumerPZ { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataPZ { get; set; }
        public decimal WartoscPZ { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataOtrzymaniaPZ { get; set; }
        public string Dostawca { get; set; }
        /// <summary>
        /// Both invoice fields are written only when their Specified flag is true, and a false flag
        /// drops NumerFaPZ even when it is set.
        /// </summary>
        public string NumerFaPZ { get; set; }
        [XmlIgnore]
        public bool NumerFaPZSpecified { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataFaPZ { get; set; }
        [XmlIgnore]
        public bool DataFaPZSpecified { get; set; }
    }

    public class JPKPZPZWiersz
    {
        public string Numer2PZ { get; set; }
        public string NazwaTowaruPZ { get; set; }
        public decimal IloscPrzyjetaPZ { get; set; }
        public string JednostkaMiaryPZ { get; set; }
        public decimal CenaJednPZ { get; set; }
        /// <summary>
        /// This value is stored, not derived: for 3 units at 10.00 the caller must set 30.00
        /// itself, because nothing multiplies IloscPrzyjetaPZ by CenaJednPZ.
        /// </summary>
        public decimal WartoscPozycjiPZ { get; set; }
    }

    public class JPKPZPZCtrl
    {
        /// <summary>
        /// A count held as a caller-formatted string next to a decimal sum, and neither is checked
        /// against the lists.
        /// </summary>
        public string LiczbaPZ { get; set; }
        public decimal SumaPZ { get; set; }
    }

    public class JPKWZ
    {
        [XmlElement("WZWartosc")]
        public JPKWZWZWartosc[] WZWartosc { get; set; }
        [XmlElement("WZWiersz")]
        public JPKWZWZWiersz[] WZWiersz { get; set; }
        public JPKWZWZCtrl WZCtrl { get; set; }
    }

    public class JPKWZWZWartosc
    {
        public string NumerWZ { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataWZ { get; set; }
        public decimal WartoscWZ { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataWydaniaWZ { get; set; }
        public string OdbiorcaWZ { get; set; }
        /// <summary>
        /// As in PZ, the invoice number and date appear only when their flags are set.
        /// </summary>
        public string NumerFaWZ { get; set; }
        [XmlIgnore]
        public bool NumerFaWZSpecified { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataFaWZ { get; set; }
        [XmlIgnore]
        public bool DataFaWZSpecified { get; set; }
    }

    public class JPKWZWZWiersz
    {
        public string Numer2WZ { get; set; }
        public string NazwaTowaruWZ { get; set; }
        public decimal IloscWydanaWZ { get; set; }
        public string JednostkaMiaryWZ { get; set; }
        public decimal CenaJednWZ { get; set; }
        public decimal WartoscPozycjiWZ { get; set; }
    }

    public class JPKWZWZCtrl
    {
        public string LiczbaWZ { get; set; }
        public decimal SumaWZ { get; set; }
    }

    public class JPKRW
    {
        [XmlElement("RWWartosc")]
        public JPKRWRWWartosc[] RWWartosc { get; set; }
        [XmlElement("RWWiersz")]
        public JPKRWRWWiersz[] RWWiersz { get; set; }
        public JPKRWRWCtrl RWCtrl { get; set; }
    }

    /// <summary>
    /// RW headers carry no counterparty or invoice fields and have no optional elements.
    /// </summary>
    public class JPKRWRWWartosc
    {
        public string NumerRW { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataRW { get; set; }
        public decimal WartoscRW { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime DataWydaniaRW { get; set; }
    }

    public class JPKRWRWWiersz
    {
        public string Numer2RW { get; set; }
        public string NazwaTowaruRW { get; set; }
        public decimal IloscWydanaRW { get; set; }
        public string JednostkaMiaryRW { get; set; }
        public decimal CenaJednRW { get; set; }
        public decimal WartoscPozycjiRW { get; set; }
    }

    public class JPKRWRWCtrl
    {
        public string LiczbaRW { get; set; }
        public decimal SumaRW { get; set; }
    }
}
