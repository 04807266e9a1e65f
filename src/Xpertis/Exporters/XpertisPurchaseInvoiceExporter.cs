/*
 * Exports purchase invoices for a date through the same header-then-entries flow as sales
 * invoices, but reports XpertisKorekty2. The prefix is always "FZA". The header and entry number
 * is the supplier's purchase invoice number, and the internal number is moved into the description
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelroTro.Ogolne.Extensions;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters {
    public class XpertisPurchaseInvoiceExporter : XpertisExporterBase, IXpertisExporter {
        private readonly IXpertisPurchasesRepository _xpertisRepository;

        public XpertisPurchaseInvoiceExporter(IXpertisPurchasesRepository xpertisRepository) {
            _xpertisRepository = xpertisRepository;
        }

        public XpertisExportType Type {
            get { return XpertisExportType.XpertisKorekty2; }
        }

        public XpertisOutput Export(DateTime dateTime) {
            XpertisPurchaseInvoice[] invoices = _xpertisRepository.QueryPurchaseInvoices(dateTime);
            List<XpertisPurchaseInvoiceEntry> entries = new List<XpertisPurchaseInvoiceEntry>();
            foreach (XpertisPurchaseInvoice invoice in invoices) {
                // Entries are loaded per invoice Id and keep the headers' order.
                entries.AddRange(_xpertisRepository.QueryAggregatedPurchaseInvoiceEntries(invoice.Id));
            }

            return new XpertisOutput {
                Headers = invoices.Select(FormatHeaderLine).ToArray(),
                Entries = entries.Select(FormatEntryLine).ToArray()
            };
        }

        private string FormatHeaderLine(XpertisPurchaseInvoice invoice) {
            string number = XpertisFormatters.FormatDocumentNumber(invoice.Number);
            // This takes at most the first 16 characters of Description, using Math.Min so a
            // shorter text does not make Substring throw. They are padded to 16 and followed by
            // the internal number padded to 21, which gives the 37 characters of the description
            // column. Example: "ABC" becomes "ABC" plus 13 spaces, then the number.
            string sellerPart = string.Format("{0,-16}{1,-21}", invoice.Description.Substring(0, Math.Min(16, invoice.Description.Length)), number);
           
            // TransactionDate goes into the first date column and IssueDate into the second, the
            // reverse of the sales invoice exporter.
            return FormatHeaderLine("FZA", XpertisFormatters.FormatPurchaseInvoiceNumber(invoice.PurchaseInvoiceNumber), invoice.TransactionDate,
                                    invoice.IssueDate, invoice.DefaultCurrencyGrossWorth, sellerPart, invoice);
        }

        private string FormatEntryLine(XpertisPurchaseInvoiceEntry invoiceEntry) {
            // Entries use the purchase invoice number, so they match the header number rather than
            // the internal one.
            return FormatEntryLine(XpertisFormatters.FormatPurchaseInvoiceNumber(invoiceEntry.PurchaseInvoiceNumber), invoiceEntry);
        }
    }
}
