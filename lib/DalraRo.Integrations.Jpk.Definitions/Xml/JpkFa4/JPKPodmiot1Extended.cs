// Replacement for the maker's JPK definitions library, which no registry serves.
namespace DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa4.JPK4_ExtentedClasses
{
    /// <summary>
    /// Reads the taxpayer's Polish address, which JPKPodmiot1 holds as an object.
    /// </summary>
    public static class JPKPodmiot1Extended
    {
        public static string GetStreet(JPKPodmiot1 podmiot)
        {
            return (podmiot.Item as TAdresPolski1)?.Ulica;
        }

        public static string GetHouseNumber(JPKPodmiot1 podmiot)
        {
            return (podmiot.Item as TAdresPolski1)?.NrDomu;
        }

        public static string GetFlatNumber(JPKPodmiot1 podmiot)
        {
            return (podmiot.Item as TAdresPolski1)?.NrLokalu;
        }

        public static string GetPostCode(JPKPodmiot1 podmiot)
        {
            return (podmiot.Item as TAdresPolski1)?.KodPocztowy;
        }
    }
}
