using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    /// <summary>
    /// A single instance serves every Xpertis exporter through its several repository interfaces.
    /// They all share the same DTO repository and mapper.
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
    }
}
