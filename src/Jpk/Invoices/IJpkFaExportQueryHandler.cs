/*
 * Generic contract that answers an ExportJpkFaQuery with a result of type T.
 */
using SelroTro.Ogolne.Integracje.Accounting.Jpk;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    public interface IJpkFaExportQueryHandler<T>
    {
        T Handle(ExportJpkFaQuery jpkFaquery);
    }
}
