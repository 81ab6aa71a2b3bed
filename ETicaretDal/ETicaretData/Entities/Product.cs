/*
 * Sellable item with unit price and stock count.
 */
namespace ETicaretData.Entities
{
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int Stock { get; set; }
    }
}
