// Replacement for the maker's JPK definitions library, which no registry serves.
using System;

namespace DalraRo.Integrations.Jpk.Definitions.Exceptions
{
    public class JpkExportFailedException : Exception
    {
        public JpkExportFailedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
