// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Consts
{
    /// <summary>
    /// Contractor kinds by their one-letter database code.
    /// </summary>
    public enum ContractorType
    {
        Krajowy = 'K',
        Private = 'P',
        Instytucja = 'I',
        TypUE = 'U',
        Eu = 'U',
        Other = 'O',
        Contractor = 'F',
        Worker = 'W'
    }
}
