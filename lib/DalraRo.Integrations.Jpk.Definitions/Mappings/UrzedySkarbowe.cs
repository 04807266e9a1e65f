// Replacement for the maker's JPK definitions library, which no registry serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace DalraRo.Integrations.Jpk.Definitions.Mappings
{
    /// <summary>
    /// Tax offices of JPK_FA (1) and (3), JPK_MAG and JPK_V7M by their four-digit code.
    /// </summary>
    public static class UrzedySkarbowe
    {
        public static IDictionary<string, Xml.TKodUS> KodyUrzedowSkarbowych { get; } = KodyUrzedow.Build<Xml.TKodUS>();
    }

    public static class UrzedySkarbowe_v2
    {
        public static IDictionary<string, Xml.JpkFa2.TKodUS> KodyUrzedowSkarbowych { get; } = KodyUrzedow.Build<Xml.JpkFa2.TKodUS>();
    }

    /// <summary>
    /// JPK_FA (3) uses the same code list as UrzedySkarbowe.
    /// </summary>
    public static class UrzedySkarbowe_v3
    {
        public static IDictionary<string, Xml.TKodUS> KodyUrzedowSkarbowych => UrzedySkarbowe.KodyUrzedowSkarbowych;
    }

    /// <summary>
    /// JPK_FA (4) uses the same code list as UrzedySkarbowe.
    /// </summary>
    public static class UrzedySkarbowe_v4
    {
        public static IDictionary<string, Xml.TKodUS> KodyUrzedowSkarbowych => UrzedySkarbowe.KodyUrzedowSkarbowych;
    }

    internal static class KodyUrzedow
    {
        /// <summary>
        /// Keys each member by the code it is written as in the XML.
        /// </summary>
        internal static IDictionary<string, T> Build<T>() where T : struct, Enum
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                .ToDictionary(f => f.GetCustomAttribute<XmlEnumAttribute>().Name, f => (T)f.GetValue(null));
        }
    }
}
