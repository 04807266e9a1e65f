/*
 * Contract that builds one FakturaJpk from one FakturaDto through whichever implementation is
 * supplied.
 */
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integrations.Jpk.Definitions.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Factories
{
    public interface IFakturaJpkFactory
    {
        FakturaJpk Create(FakturaDto invoiceDto);
    }
}
