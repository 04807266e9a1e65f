/*
 * Answers an export query for one date by building a fresh set of exporters and letting the export
 * manager merge their output. Each call to Handle wraps the injected DTO repository and mapper in
 * a new repository and hands it to the document exporters. The JPK invoice-entry exporter gets its
 * own repository, built from the JPK query handler and invoice repository. The manager then keeps
 * only the exporters matching the requested type flags and combines their results.
 */
using AutoMapper;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Queries;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Queries.Handlers
{
    public class XpertisExportDateQueryHandler
    {
        private readonly IMapper _mapper;
        private readonly IXpertisDtoRepository _xpertisDtoRepository;
        private readonly IJpkInvoiceRepository _jpkInvoiceRepository;
        private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;

        public XpertisExportDateQueryHandler(
            IMapper mapper,
            IXpertisDtoRepository xpertisDtoRepository,
            IJpkInvoiceRepository jpkInvoiceRepository,
            IJpkInvoiceQueryHandler jpkInvoiceQueryHandler)
        {
            _mapper = mapper;
            _xpertisDtoRepository = xpertisDtoRepository;
            _jpkInvoiceRepository = jpkInvoiceRepository;
            _jpkInvoiceQueryHandler = jpkInvoiceQueryHandler;
        }

        /// <summary>
        /// A new exporter set is built on every call, so no exporter or repository instance
        /// outlives a single query.
        /// </summary>
        public XpertisOutput Handle(XpertisExportQuery query)
        {
            // This one repository instance is passed to all eight document exporters below.
            var repository = new XpertisRepository(_xpertisDtoRepository, _mapper);
            // The manager walks this array in order, so the order here sets the order in which
            // each exporter's lines appear in the combined output.
            var xpertisExporters = new XpertisExportManager(new IXpertisExporter[]
            {
                new XpertisInvoiceExporter(repository),
                new XpertisReceiptsExporter(repository),
                new XpertisPurchaseInvoiceExporter(repository),
                new XpertisReturnsToSupplierExporter(repository),
                new XpertisInvoiceCorrectionsExporter(repository),
                new XpertisReceiptCorrectionsExporter(repository),
                new XpertisCollectiveInvoiceCorrectionsExporter(repository),
                new XpertisCashRegistryExporter(repository),
                new XpertisJpkInvoiceEntriesExporter(new XpertisJpkInvoiceEntryRepository(_jpkInvoiceQueryHandler, _jpkInvoiceRepository))
            });
            // Only the date and type go to the manager; which exporters actually run is decided
            // there by comparing each exporter's type flags with this type.
            return xpertisExporters.Export(query.Date, query.Type);
        }
    }
}
