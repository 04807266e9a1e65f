// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Pozycje
{
    /// <summary>
    /// The quantity of an invoice line; a correcting line also holds the quantity it corrects.
    /// </summary>
    public class EntryQuantity
    {
        public EntryQuantity(decimal quantity)
        {
            Quantity = quantity;
        }

        public decimal Quantity { get; }

        public EntryQuantity CorectedEntry { get; set; }

        public decimal QuantityAfterCorrection => Quantity - (CorectedEntry?.Quantity ?? 0m);
    }
}
