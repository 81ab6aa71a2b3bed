/*
 * One product in an order: quantity and line price, which is quantity times unit price.
 */
namespace ETicaretData.Entities
{
    public class OrderLine
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public int ProductId { get; set; }
        public int Quantity { get; set; }
        public decimal TotalPrice { get; set; }
    }
}
