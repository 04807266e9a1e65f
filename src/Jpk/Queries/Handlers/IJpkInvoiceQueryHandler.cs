/*
 * Contract that answers a JpkInvoicesQuery with an array of FakturaJpk records.
 */
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers
{
    public interface IJpkInvoiceQueryHandler
    {
        FakturaJpk[] Handle(JpkInvoicesQuery query);
    }
}
