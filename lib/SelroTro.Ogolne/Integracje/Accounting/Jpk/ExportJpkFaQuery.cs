// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System;

namespace SelroTro.Ogolne.Integracje.Accounting.Jpk
{
    public class ExportJpkFaQuery
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public int CurrencyId { get; set; }
        public string CurrencySymbol { get; set; }
    }
}
