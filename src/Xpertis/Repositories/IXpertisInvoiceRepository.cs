/*
 * Reads invoices and correction invoices for a date. Each has a companion query that returns the
 * aggregated entries of one document id, so callers list headers first and then fetch entries per
 * document.
 */
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    public interface IXpertisInvoiceRepository
    {
        XpertisInvoice[] QueryInvoices(System.DateTime dateTime);
        XpertisInvoiceEntry[] QueryAggregatedInvoiceEntries(int invoiceId);
        XpertisCorrectionInvoice[] QueryCorrectionInvoices(System.DateTime dateTime);
        XpertisCorrectionInvoiceEntry[] QueryAggregatedCorrectionInvoiceEntries(int correctionInvoiceId);
    }
}
