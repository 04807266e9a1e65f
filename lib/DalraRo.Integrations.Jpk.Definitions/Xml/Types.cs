// Replacement for the maker's JPK definitions library, which no registry serves.
using System.Xml.Serialization;

namespace DalraRo.Integrations.Jpk.Definitions.Xml
{
    /// <summary>
    /// Identifier and Polish address types used by the JPK_MAG taxpayer element. XmlSerializer
    /// writes their members in declaration order and leaves out null strings.
    /// </summary>
    public class TIdentyfikatorOsobyNiefizycznej
    {
        public string NIP { get; set; }
        public string PelnaNazwa { get; set; }
        public string REGON { get; set; }
    }

    public class TAdresPolski
    {
        public TKodKraju KodKraju { get; set; }
        public string Wojewodztwo { get; set; }
        public string Powiat { get; set; }
        public string Gmina { get; set; }
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        /// <summary>
        /// NrLokalu is written only while this is true, even when it holds a value.
        /// </summary>
        [XmlIgnore]
        public bool NrLokaluSpecified { get; set; }
        public string Miejscowosc { get; set; }
        public string KodPocztowy { get; set; }
        public string Poczta { get; set; }
    }
}
