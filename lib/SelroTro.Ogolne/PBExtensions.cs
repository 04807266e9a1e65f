// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System;
using System.Globalization;

namespace SelroTro.Ogolne
{
    public static class PBExtensions
    {
        public static DateTime ToDateTime(this string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
