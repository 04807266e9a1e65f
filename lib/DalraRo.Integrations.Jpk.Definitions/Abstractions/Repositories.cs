// Replacement for the maker's JPK definitions library, which no registry serves.
using System;
using System.Collections.Generic;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Queries;

namespace DalraRo.Integrations.Jpk.Definitions.Abstractions
{
    // The library's caller hands these in; they read its database.

    public interface IMainBranchRepository
    {
        DaneCentraliDto Query();
    }

    /// <summary>
    /// Headers and rows come from separate calls over the same date range and currency id. Rows
    /// point back to their header through faktura_id and numer_faktury.
    /// </summary>
    public interface IJpkInvoiceRepository
    {
        IEnumerable<FakturaDto> QueryInvoiceHeaders(DateTime dateFrom, DateTime dateTo, int currencyId);
        IEnumerable<FakturaWierszDto> QueryInvoiceEntries(DateTime dateFrom, DateTime dateTo, int currencyId);
        /// <summary>
        /// Takes the whole header rather than an id; the example implementation returns null here.
        /// </summary>
        DanePodmiotuDto QueryContractorHistoricalData(FakturaDto invoice);
        /// <summary>
        /// Unlike the other queries it has no currency argument, since it lists the currency ids in
        /// play for the range.
        /// </summary>
        IEnumerable<int> QueryActiveCurrencyIds(DateTime dateFrom, DateTime dateTo);
    }

    public interface IJpkOrderRepository
    {
        IEnumerable<ZamowienieDto> QueryOrderHeaders(DateTime dateFrom, DateTime dateTo, int currencyId);
        DanePodmiotuDto QueryContractorHistoricalData(ZamowienieDto order);
    }

    public interface IJpkDepotReleaseRepository
    {
        /// <summary>
        /// Each release entry carries its own document and sale-document details rather than
        /// referring to separate header objects.
        /// </summary>
        IEnumerable<DepotReleaseDocumentEntryDto> QueryDocumentEntries(ExportJpkMagQuery query);
    }

    /// <summary>
    /// The goods receipt and goods issue repositories have the same shape: documents and entries
    /// come back as separate arrays filtered by the same query.
    /// </summary>
    public interface IJpkDepotGoodsReceiptRepository
    {
        DepotDocumentDto[] QueryDocuments(ExportJpkMagQuery query);
        DepotDocumentEntryDto[] QueryDocumentEntries(ExportJpkMagQuery query);
    }

    public interface IJpkDepotGoodsIssueRepository
    {
        DepotDocumentDto[] QueryDocuments(ExportJpkMagQuery query);
        DepotDocumentEntryDto[] QueryDocumentEntries(ExportJpkMagQuery query);
    }
}
