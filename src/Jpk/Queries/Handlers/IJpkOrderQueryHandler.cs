/*
 * Contract that answers a JpkOrdersQuery with an array of ZamowienieJpk records.
 */
using DalraRo.Integracje.Exports.Accounting.Jpk.Order;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers
{
    public interface IJpkOrderQueryHandler
    {
        ZamowienieJpk[] Handle(JpkOrdersQuery query);
    }
}
