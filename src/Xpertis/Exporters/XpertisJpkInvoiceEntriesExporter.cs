/*
 * Exports line-item detail of invoices for a date into JpkInvoiceEntries only, leaving headers and
 * entries unset. The class does not use the shared base. One repository query returns every item,
 * and each item becomes one fixed-width line.
 */
using System;
using System.Linq;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters {
    public class XpertisJpkInvoiceEntriesExporter : IXpertisExporter {
        private readonly IXpertisJpkInvoiceEntryRepository _xpertisJpkInvoiceRepository;

        public XpertisJpkInvoiceEntriesExporter(IXpertisJpkInvoiceEntryRepository xpertisJpkInvoiceRepository) {
            _xpertisJpkInvoiceRepository = xpertisJpkInvoiceRepository;
        }

        public XpertisOutput Export(DateTime dateTime) {
            // Items come from a single date-based query, with no loop per invoice.
            XpertisJpkInvoiceEntry[] entries = _xpertisJpkInvoiceRepository.QueryJpkInvoiceEntries(dateTime);

            return new XpertisOutput {
                JpkInvoiceEntries = entries.Select(FormatEntry).ToArray()
            };
        }

        private string FormatEntry(XpertisJpkInvoiceEntry entry) {
            // Name and unit are padded to 100 and 10 after Trim. Quantities and worths are the
            // after-correction values, and the price is net after skonto, with the skonto amount
            // in its own column. The VAT ":00" turns 8 into "08".
            return string.Format("{0,-20}{1,-100}{2,15}{3,-10}{4,15}{5,2:00}{6,15}{7,15}{8,15}{9,15}",
                XpertisFormatters.FormatDocumentNumber(entry.InvoiceNumber),
                XpertisFormatters.Trim(entry.ArticleName, 100),
                XpertisFormatters.Format(entry.Quantity.QuantityAfterCorrection),
                XpertisFormatters.Trim(entry.Unit, 10),
                XpertisFormatters.Format(entry.UnitPrice.NetPriceAfterSkonto),
                entry.Worth.PercentVat,
                XpertisFormatters.Format(entry.UnitPrice.Skonto),
                XpertisFormatters.Format(entry.Worth.NetWorthAfterCorrection),
                XpertisFormatters.Format(entry.Worth.VatWorthAfterCorrection),
                XpertisFormatters.Format(entry.Worth.GrossWorthAfterCorrection)
            );
        }

        public XpertisExportType Type {
            get { return XpertisExportType.XpertisKorekty1; }
        }
    }
}
