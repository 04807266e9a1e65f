/*
 * Supplies the exporters with Xpertis model objects by querying the DTO repository and mapping the
 * result with AutoMapper. Every method is a single pass-through: it calls the matching DTO query
 * and maps the returned array to the model array type. Since one instance implements six
 * repository interfaces, one object can serve every document exporter. Header queries take a date.
 * Entry queries for invoices, corrections, purchases, returns and cash registry reports take a
 * document id. Receipt and receipt-correction entries are instead fetched for a whole date.
 */
using System;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    /// <summary>
    /// Holds no state beyond the two injected services, so one instance can be shared between
    /// exporters.
    /// </summary>
    public class XpertisRepository : IXpertisRepository, IXpertisInvoiceRepository, IXpertisReceiptsRepository,
        IXpertisCollectiveInvoiceCorrectionsRepository, IXpertisPurchasesRepository, IXpertisCashRegistryRepository
    {
        private readonly IXpertisDtoRepository _xpertisDtoRepository;
        private readonly IMapper _mapper;

        public XpertisRepository(
            IXpertisDtoRepository xpertisDtoRepository,
            IMapper mapper)
        {
            _xpertisDtoRepository = xpertisDtoRepository;
            _mapper = mapper;
        }

        public XpertisInvoice[] QueryInvoices(DateTime dateTime) =>
            _mapper.Map<XpertisInvoice[]>(_xpertisDtoRepository.QueryInvoices(dateTime));

        /// <summary>
        /// How each DTO element becomes an entry, including whether its amount is gross- or
        /// net-based, depends on the mapping configuration held by the injected mapper.
        /// </summary>
        public XpertisInvoiceEntry[] QueryAggregatedInvoiceEntries(int invoiceId) =>
            _mapper.Map<XpertisInvoiceEntry[]>(_xpertisDtoRepository.QueryAggregatedInvoiceEntries(invoiceId));

        public XpertisCorrectionInvoice[] QueryCorrectionInvoices(DateTime dateTime) =>
            _mapper.Map<XpertisCorrectionInvoice[]>(_xpertisDtoRepository.QueryCorrectionInvoices(dateTime));

        /// <summary>
        /// Ordinary and collective correction lines both map to this same entry type, so exporters
        /// receive them in one shape.
        /// </summary>
        public XpertisCorrectionInvoiceEntry[] QueryAggregatedCorrectionInvoiceEntries(int correctionInvoiceId) =>
            _mapper.Map<XpertisCorrectionInvoiceEntry[]>(_xpertisDtoRepository.QueryAggregatedCorrectionInvoiceEntries(correctionInvoiceId));

        public XpertisCollectiveCorrectionInvoice[] QueryCollectiveCorrectionInvoices(DateTime dateTime) =>
            _mapper.Map<XpertisCollectiveCorrectionInvoice[]>(_xpertisDtoRepository.QueryCollectiveCorrectionInvoices(dateTime));

        public XpertisCorrectionInvoiceEntry[] QueryAggregatedCollectiveCorrectionInvoiceEntries(int correctionInvoiceId) =>
            _mapper.Map<XpertisCorrectionInvoiceEntry[]>(_xpertisDtoRepository.QueryAggregatedCollectiveCorrectionInvoiceEntries(correctionInvoiceId));

        public XpertisPurchaseInvoice[] QueryPurchaseInvoices(DateTime dateTime) =>
            _mapper.Map<XpertisPurchaseInvoice[]>(_xpertisDtoRepository.QueryPurchaseInvoices(dateTime));

        public XpertisPurchaseInvoiceEntry[] QueryAggregatedPurchaseInvoiceEntries(int purchaseInvoiceId) =>
            _mapper.Map<XpertisPurchaseInvoiceEntry[]>(_xpertisDtoRepository.QueryAggregatedPurchaseInvoiceEntries(purchaseInvoiceId));

        /// <summary>
        /// Returns to supplier reuse the purchase invoice model, and their lines the purchase entry
        /// model.
        /// </summary>
        public XpertisPurchaseInvoice[] QueryReturnToSupplierInvoices(DateTime dateTime) =>
            _mapper.Map<XpertisPurchaseInvoice[]>(_xpertisDtoRepository.QueryReturnToSupplierInvoices(dateTime));

        public XpertisPurchaseInvoiceEntry[] QueryAggregatedReturnToSupplierInvoiceEntries(int returnInvoiceId) =>
            _mapper.Map<XpertisPurchaseInvoiceEntry[]>(_xpertisDtoRepository.QueryAggregatedReturnToSupplierInvoiceEntries(returnInvoiceId));

        public XpertisReceipt[] QueryReceipts(DateTime dateTime) =>
            _mapper.Map<XpertisReceipt[]>(_xpertisDtoRepository.QueryReceipts(dateTime));

        /// <summary>
        /// Unlike invoice entries, receipt entries are keyed by date rather than by document id,
        /// giving one aggregated set for the day instead of a set per receipt.
        /// </summary>
        public XpertisReceiptEntry[] QueryAggregatedReceiptEntries(DateTime dateTime) =>
            _mapper.Map<XpertisReceiptEntry[]>(_xpertisDtoRepository.QueryAggregatedReceiptEntries(dateTime));

        /// <summary>
        /// Receipt corrections reuse the receipt model, and their lines the receipt entry model.
        /// </summary>
        public XpertisReceipt[] QueryReceiptCorrections(DateTime dateTime) =>
            _mapper.Map<XpertisReceipt[]>(_xpertisDtoRepository.QueryReceiptCorrections(dateTime));

        public XpertisReceiptEntry[] QueryAggregatedReceiptCorrectionEntries(DateTime dateTime) =>
            _mapper.Map<XpertisReceiptEntry[]>(_xpertisDtoRepository.QueryAggregatedReceiptCorrectionEntries(dateTime));

        public XpertisCashRegistryReport[] QueryCashRegistryReports(DateTime dateTime) =>
            _mapper.Map<XpertisCashRegistryReport[]>(_xpertisDtoRepository.QueryCashRegistryReports(dateTime));

        /// <summary>
        /// Report entries are fetched one cash registry report at a time, by its id.
        /// </summary>
        public XpertisCashRegistryReportEntry[] QueryCashRegistryReportEntries(int cashRegistryId) =>
            _mapper.Map<XpertisCashRegistryReportEntry[]>(_xpertisDtoRepository.QueryCashRegistryReportEntries(cashRegistryId));
    }
}
