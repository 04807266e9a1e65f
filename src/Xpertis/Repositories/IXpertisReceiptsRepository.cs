/*
 * Reads receipts and receipt corrections for a date. Unlike the invoice repositories, their
 * aggregated entries are also queried by date rather than by document id.
 */
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    public interface IXpertisReceiptsRepository
    {
        XpertisReceipt[] QueryReceipts(System.DateTime dateTime);
        XpertisReceiptEntry[] QueryAggregatedReceiptEntries(System.DateTime dateTime);
        XpertisReceipt[] QueryReceiptCorrections(System.DateTime dateTime);
        XpertisReceiptEntry[] QueryAggregatedReceiptCorrectionEntries(System.DateTime dateTime);
    }
}
