/*
 * Reads the collective correction invoices for a date. Their aggregated entries are then fetched
 * one invoice at a time by correction invoice id.
 */
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    public interface IXpertisCollectiveInvoiceCorrectionsRepository
    {
        XpertisCollectiveCorrectionInvoice[] QueryCollectiveCorrectionInvoices(System.DateTime dateTime);
        XpertisCorrectionInvoiceEntry[] QueryAggregatedCollectiveCorrectionInvoiceEntries(int correctionInvoiceId);
    }
}
