// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Consts
{
    /// <summary>
    /// Depot document kinds by their one-letter database code.
    /// </summary>
    public enum DocumentType
    {
        GrnKonsygnacjaWydawaniaKlientowi = 'K',
        GrnKonsygnacjaWydanieDoHaloWarsztat = 'Y'
    }
}
