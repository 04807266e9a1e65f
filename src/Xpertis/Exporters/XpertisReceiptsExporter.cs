/*
 * Exports receipts for a date. Headers and aggregated entries each come from one date-based query
 * and are formatted through the shared base with header type "PAR". The number prefix depends on
 * whether the receipt was paid by card.
 */
using System;
using System.Linq;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;


namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters {
    public class XpertisReceiptsExporter : XpertisExporterBase, IXpertisExporter {
        private readonly IXpertisReceiptsRepository _xpertisRepository;

        public XpertisReceiptsExporter(IXpertisReceiptsRepository xpertisRepository) {
            _xpertisRepository = xpertisRepository;
        }

        public XpertisExportType Type {
            get { return XpertisExportType.XpertisKorekty1; }
        }

        public XpertisOutput Export(DateTime dateTime) {
            XpertisReceipt[] headers = _xpertisRepository.QueryReceipts(dateTime);
            // Entries are fetched by date rather than per receipt, so nothing here ties their
            // order to Headers.
            XpertisReceiptEntry[] entries = _xpertisRepository.QueryAggregatedReceiptEntries(dateTime);


            return new XpertisOutput {
                Headers = headers.Select(FormatHeaderLine).ToArray(),
                Entries = entries.Select(FormatEntryLine).ToArray()
            };
        }

        private string FormatHeaderLine(XpertisReceipt receipt) {
            string number = FormatReceiptNumber(receipt.IsCardPayment, receipt.Number);
            return FormatHeaderLine("PAR", number, receipt);
        }

        /// <summary>
        /// The entry uses the same helper as its header, so both get identical numbers.
        /// </summary>
        private string FormatEntryLine(XpertisReceiptEntry receiptEntry) {
            string number = FormatReceiptNumber(receiptEntry.IsCardPayment, receiptEntry.ReceiptNumber);
            return FormatEntryLine(number, receiptEntry);
        }

        /// <summary>
        /// A card receipt "123" becomes "PO 123", and any other becomes "GO 123".
        /// </summary>
        private static string FormatReceiptNumber(bool isCardPayment, string receiptNumber) {
            string prefix = isCardPayment ? "PO " : "GO ";
            return prefix + receiptNumber;
        }
    }
}
