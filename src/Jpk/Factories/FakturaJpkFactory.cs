/*
 * Turns a FakturaDto into a FakturaJpk in two passes: the DTO's lines are mapped first, a total
 * calculator is chosen from the summary mode, and then the header fields are mapped onto the
 * invoice built from them.
 */
using System.Linq;
using AutoMapper;
using SelroTro.Ogolne.Pozycje;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integrations.Jpk.Definitions.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Factories
{
    public class FakturaJpkFactory : IFakturaJpkFactory
    {
        private readonly IMapper _mapper;
        
        public FakturaJpkFactory(IMapper mapper)
        {
            _mapper = mapper;
        }

        public FakturaJpk Create(FakturaDto invoiceDto)
        {
            var invoiceItems = _mapper.Map<FakturaWierszJpk[]>(invoiceDto.Wiersze);

            var invoice = IsTotalFromGross(invoiceDto.SposobPodsumowania)
                ? new FakturaJpk(invoiceItems, new TotalWorthFromGrossWorthCalculator())
                : new FakturaJpk(invoiceItems, new TotalWorthFromNetWorthCalculator());

            _mapper.Map(invoiceDto, invoice);

            return invoice;
        }

        private bool IsTotalFromGross(string sposobPodsumowania)
        {
            // Case-sensitive first-character check: a mode starting with 'G' selects gross, while
            // null, empty or anything else, including 'g', selects net.
            return !string.IsNullOrEmpty(sposobPodsumowania) && sposobPodsumowania.First() == 'G';
        }
    }
}
