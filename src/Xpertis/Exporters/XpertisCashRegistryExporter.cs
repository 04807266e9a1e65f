/*
 * Builds the cash-registry export for one date. It queries that date's registry reports, then the
 * entries of each report in report order, and turns both into fixed-layout text lines. Export
 * returns one header line per report, plus all entries of every report as one flat array of entry
 * lines. An entry's description depends on its sales document number: advance text, a reformatted
 * invoice number, or a receipt label built from date and branch. A formatting failure on an entry
 * is rethrown wrapped together with that entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exceptions;
using Math = System.Math;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters
{
    public class XpertisCashRegistryExporter : IXpertisExporter
    {
        private readonly IXpertisCashRegistryRepository _xpertisRepository;

        public XpertisCashRegistryExporter(IXpertisCashRegistryRepository xpertisRepository)
        {
            this._xpertisRepository = xpertisRepository;
        }

        public XpertisOutput Export(DateTime dateTime)
        {

            XpertisCashRegistryExportResult exportResult = this.ExportXpertisCashRegistryReports(dateTime);

            var output = new XpertisOutput
            {
                Headers = exportResult.Reports.Select(this.FormatHeaderLine).ToArray(),
                Entries = exportResult.Entries.Select(this.FormatEntryLine).ToArray()
            };
            return output;
        }

        /// <summary>
        /// Runs one entry query per report id, so n reports cost n+1 repository calls; an empty
        /// report array gives empty results.
        /// </summary>
        public XpertisCashRegistryExportResult ExportXpertisCashRegistryReports(DateTime dateTime)
        {
            XpertisCashRegistryReport[] xpertisCashRegistryReports = this._xpertisRepository.QueryCashRegistryReports(dateTime);
            List<XpertisCashRegistryReportEntry> xpertisCashRegistryReportEntries = new List<XpertisCashRegistryReportEntry>();
            foreach (XpertisCashRegistryReport cashRegistryReport in xpertisCashRegistryReports)
            {
                xpertisCashRegistryReportEntries.AddRange(this._xpertisRepository.QueryCashRegistryReportEntries(cashRegistryReport.Id));
            }

            return new XpertisCashRegistryExportResult(xpertisCashRegistryReports, xpertisCashRegistryReportEntries);
        }

        public XpertisExportType Type => XpertisExportType.KW;

        private string FormatEntryLine(XpertisCashRegistryReportEntry cashRegistryReportEntry)
        {
            try
            {
                string numerdok = XpertisFormatters.FormatCashRegistryReportNumber(cashRegistryReportEntry.CashRegistryReportNumber);
                string numerdokzew = XpertisFormatters.FormatCashRegistryDocumentNumber(cashRegistryReportEntry.CashRegistryDocumentNumber);
                var opis = this.FormatDescription(cashRegistryReportEntry);

                var kontrahentFiks = cashRegistryReportEntry.ContractorFiks.FormatContractorFiks();

                // Columns: report number left-aligned in 20, registry id unpadded, worth
                // right-aligned in 15 followed by a fixed run of spaces, five-digit contractor
                // code, a space, document number left-aligned in 20, then the description. Widths
                // only pad and never cut, so a longer value shifts the later columns.
                var line = $"{numerdok,-20}" +
                              $"{cashRegistryReportEntry.CashRegistryId}" +
                              $"{$"{cashRegistryReportEntry.Worth.Format(),15}"}                               " +
                              $"{kontrahentFiks} {numerdokzew,-20}" +
                              $"{opis}";
                return line;
            }
            catch (Exception e)
            {
                // Any failure, including a malformed number from the formatters, is wrapped with
                // the entry so the failing record can be traced.
                throw new FailedToExportCashDocumentForXpertisException(cashRegistryReportEntry, e);
            }
        }

        private string FormatHeaderLine(XpertisCashRegistryReport cashRegistryReport)
        {
            var fullNumerDok = XpertisFormatters.FormatCashRegistryReportNumber(cashRegistryReport.CashRegistryReportNumber);

            var day = cashRegistryReport.OpeningDate;
            var close = cashRegistryReport.ClosingDate;
            // Example: report 7/2013 on registry 3 gives KAS, then RK 00007/2013 padded to 20,
            // then N 3, then the opening and closing dates as yyyy/MM/dd.
            var line = $"{"KAS",3}" +
                          $"{fullNumerDok,-20}" +
                          $"N{cashRegistryReport.CashRegistryId,2}" +
                          $"{day.Format()}" +
                          $"{close.Format()}";
            return line;
        }

        private string FormatDescription(XpertisCashRegistryReportEntry cashRegistryReportEntry)
        {
            var opis = cashRegistryReportEntry.Description;
            var numerdoksp = cashRegistryReportEntry.SalesDocumentNumber;
            // An empty number, a number that differs from the description, or a Zd prefix
            // (case-sensitive, unlike the checks below) gives the text ZALICZKA.
            if (numerdoksp == "" || numerdoksp != opis || numerdoksp.Substring(0, Math.Min(numerdoksp.Length, 2)) == "Zd")
            {
                opis = "ZALICZKA";
            }
            else if (IsInvoice(numerdoksp))
            {
                // Only reached when number and description are equal, so this reformats the number
                // itself, e.g. FA 12/03/2013 becomes FA 000012/03/2013.
                opis = XpertisFormatters.FormatDocumentNumber(opis);
            }
            else if (IsReceipt(numerdoksp))
            {
                opis = FormatReceiptDescription(cashRegistryReportEntry);
            }
            // Numbers with any other prefix keep the description unchanged.
            return opis;
        }

        private static bool IsReceipt(string salesDocumentNumber)
        {
            // Prefix checks ignore case, so pg and Pg also count as receipts.
            return salesDocumentNumber.StartsWith("PG", StringComparison.InvariantCultureIgnoreCase) ||
                   salesDocumentNumber.StartsWith("CS", StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool IsInvoice(string numerdoksp)
        {
            return numerdoksp.StartsWith("FA", StringComparison.InvariantCultureIgnoreCase) ||
                   numerdoksp.StartsWith("FK", StringComparison.InvariantCultureIgnoreCase);
        }

        private static string FormatReceiptDescription(XpertisCashRegistryReportEntry cashRegistryReportEntry)
        {
            // PG numbers get the cash prefix and any other number, in practice CS, gets the
            // correction prefix; e.g. PG issued on 2013-03-05 in branch 4 gives GO 2013/03/05/4.
            var opis = (cashRegistryReportEntry.SalesDocumentNumber.StartsWith("PG", StringComparison.InvariantCultureIgnoreCase)
                ? Consts.ReceiptCashPayment
                : Consts.ReceiptCorrection) + cashRegistryReportEntry.FormatReceiptNumber();
            return opis;
        }
    }
}
