/*
 * Runs the exporters whose type flags fall within the requested type and merges their results.
 * Export filters the exporter array and calls each remaining exporter for the date. Each
 * exporter's headers, entries, corrections and JPK invoice entries are appended to four running
 * lists in exporter order. The lists then become the arrays of one combined output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis
{
    public class XpertisExportManager
    {
        private readonly IXpertisExporter[] _exporters;

        public XpertisExportManager(IXpertisExporter[] xpertisExporters)
        {
            _exporters = xpertisExporters;
        }

        public XpertisOutput Export(DateTime date, XpertisExportType type)
        {
            var headers = new List<string>();
            var entries = new List<string>();
            var corrections = new List<string>();
            var jpkInvoiceEntries = new List<string>();
            // The filter is lazy, so ShouldExport is evaluated for each exporter as the loop
            // reaches it.
            var exporters = _exporters.Where(x => ShouldExport(type, x));
            foreach (var exporter in exporters)
            {
                var output = exporter.Export(date);
                headers.AddRange(output.Headers);
                entries.AddRange(output.Entries);
                corrections.AddRange(output.Corrections);
                jpkInvoiceEntries.AddRange(output.JpkInvoiceEntries);
            }

            return new XpertisOutput
            {
                Headers = headers.ToArray(),
                Entries = entries.ToArray(),
                Corrections = corrections.ToArray(),
                JpkInvoiceEntries = jpkInvoiceEntries.ToArray()
            };
        }

        private static bool ShouldExport(XpertisExportType type, IXpertisExporter x)
        {
            // An exporter runs only if every bit of its type is set in the requested type. For
            // example, exporter 0b0010 with request 0b0110 gives 0b0010, a match, while request
            // 0b0100 gives 0, no match. An exporter whose type is zero matches any request.
            return (x.Type & type) == x.Type;
        }
    }
}
