// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System.Linq;

namespace SelroTro.Ogolne.Utilities
{
    public static class NipNormalizeUtility
    {
        /// <summary>
        /// Keeps the digits only, so "PL 526-000-12-46" gives "5260001246"; null gives "".
        /// </summary>
        public static string NormalizeNip(this string nip)
        {
            return new string((nip ?? string.Empty).Where(char.IsDigit).ToArray());
        }
    }
}
