/*
 * Contract that turns an ExportJpkMagQuery into an array of depot release documents.
 */
using DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Models;
using DalraRo.Integrations.Jpk.Definitions.Queries;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries
{
    public interface IJpkDepotReleaseDocumentsQueryHandler
    {
        DepotReleaseDocument[] Handle(ExportJpkMagQuery query);
    }
}
