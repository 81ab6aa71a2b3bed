/*
 * Cart row: how many of one product a user holds.
 */
namespace ETicaretData.Entities
{
    public class CardItem
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int ProductId { get; set; }
        public Product Product { get; set; }
        public int Quantity { get; set; }
    }
}
