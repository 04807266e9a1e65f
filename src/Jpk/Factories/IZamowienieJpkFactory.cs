/*
 * Contract that builds one ZamowienieJpk from one ZamowienieDto through whichever implementation
 * is supplied.
 */
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using DalraRo.Integracje.Exports.Accounting.Jpk.Order;
using DalraRo.Integrations.Jpk.Definitions.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Factories
{
    public interface IZamowienieJpkFactory
    {
        ZamowienieJpk Create(ZamowienieDto orderDto);
    }
}
