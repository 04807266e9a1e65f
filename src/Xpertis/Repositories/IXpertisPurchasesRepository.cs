/*
 * Reads purchase invoices and return-to-supplier invoices for a date. Both kinds share the same
 * header and entry types, and their aggregated entries are fetched per document id.
 */
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    public interface IXpertisPurchasesRepository
    {
        XpertisPurchaseInvoice[] QueryPurchaseInvoices(System.DateTime dateTime);
        XpertisPurchaseInvoiceEntry[] QueryAggregatedPurchaseInvoiceEntries(int purchaseInvoiceId);
        XpertisPurchaseInvoice[] QueryReturnToSupplierInvoices(System.DateTime dateTime);
        XpertisPurchaseInvoiceEntry[] QueryAggregatedReturnToSupplierInvoiceEntries(int returnInvoiceId);
    }
}
