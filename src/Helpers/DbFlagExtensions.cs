namespace DalraRo.Integracje.Exports.Helpers
{
    public static class DbFlagExtensions
    {
        /// <summary>
        /// A database flag is true only when it is "T".
        /// </summary>
        public static bool ToBool(this string flag)
        {
            return flag == "T";
        }
    }
}
