namespace CalteMex.Models.OtherClass
{
    /// <summary>
    /// An item's stock at one store (from its store item row).
    /// </summary>
    public class CsInventory
    {
        public string StoreId { get; set; }
        public string StoreName { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? MinStock { get; set; }
        public decimal? MaxStock { get; set; }
    }
}
