// Replacement for the maker's JPK definitions library, which no registry serves.
using System;

namespace DalraRo.Integrations.Jpk.Definitions.Queries
{
    public class ExportJpkMagQuery
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public int DepotId { get; set; }
    }

    public class ExportJpkV7MgQuery
    {
        public int Year { get; set; }
        public int Month { get; set; }
    }
}
