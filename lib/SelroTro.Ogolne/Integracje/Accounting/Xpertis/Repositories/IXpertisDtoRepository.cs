// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;

namespace SelroTro.Ogolne.Integracje.Accounting.Xpertis.Repositories
{
    /// <summary>
    /// IXpertisDtoRepository pairs each kind of document with two queries: one returns the day's
    /// headers and the other returns aggregated entries. For invoices, corrections, purchases and
    /// returns, the entries are fetched per header id.
    /// </summary>
    public interface IXpertisRepository
    {
    }

    /// <summary>
    /// Handed in by the caller: the day's documents as the database holds them.
    /// </summary>
    public interface IXpertisDtoRepository
    {
        XpertisDokumentNaglowekDto[] QueryInvoices(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedInvoiceEntries(int invoiceId);
        XpertisDokumentNaglowekDto[] QueryCorrectionInvoices(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedCorrectionInvoiceEntries(int correctionInvoiceId);
        XpertisDokumentNaglowekDto[] QueryCollectiveCorrectionInvoices(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedCollectiveCorrectionInvoiceEntries(int correctionInvoiceId);
        XpertisDokumentNaglowekDto[] QueryPurchaseInvoices(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedPurchaseInvoiceEntries(int purchaseInvoiceId);
        XpertisDokumentNaglowekDto[] QueryReturnToSupplierInvoices(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedReturnToSupplierInvoiceEntries(int returnInvoiceId);
        /// <summary>
        /// Receipts and their corrections work differently: their entries are fetched by the same
        /// day, not per receipt.
        /// </summary>
        XpertisDokumentNaglowekDto[] QueryReceipts(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedReceiptEntries(DateTime dateTime);
        XpertisDokumentNaglowekDto[] QueryReceiptCorrections(DateTime dateTime);
        XpertisDokumentPozycjaDto[] QueryAggregatedReceiptCorrectionEntries(DateTime dateTime);
        /// <summary>
        /// Cash reports also come by day, and their cash documents are then queried by an int id.
        /// </summary>
        XpertisRaportKasowyDto[] QueryCashRegistryReports(DateTime dateTime);
        XpertisDokumentKasowyDto[] QueryCashRegistryReportEntries(int cashRegistryId);
    }
}
