// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System;

namespace SelroTro.Ogolne.Integracje.Accounting.Xpertis
{
    [Flags]
    public enum XpertisExportType
    {
        XpertisKorekty1 = 1,
        XpertisKorekty2 = 2,
        ReturnsToSupplier = 4,
        KW = 8,
        K = 16,
        KK = 32
    }

    /// <summary>
    /// The text lines of an export; a section no exporter fills stays empty.
    /// </summary>
    public class XpertisOutput
    {
        public string[] Headers { get; set; } = Array.Empty<string>();
        public string[] Entries { get; set; } = Array.Empty<string>();
        public string[] Corrections { get; set; } = Array.Empty<string>();
        public string[] JpkInvoiceEntries { get; set; } = Array.Empty<string>();
    }

    public interface IXpertisExporter
    {
        XpertisExportType Type { get; }
        XpertisOutput Export(DateTime dateTime);
    }
}
