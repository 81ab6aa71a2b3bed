/*
 * Placed order: total, date, state, the shipping fields from checkout, and its lines, which are
 * saved together with it.
 */
namespace ETicaretData.Entities
{
    public class Order
    {
        public int Id { get; set; }
        public string OrderNumber { get; set; }
        public decimal Total { get; set; }
        public DateTime OrderDate { get; set; }
        public EnumOrderState orderState { get; set; }
        public string UserName { get; set; }
        public string Adress { get; set; }
        public string AdressTitle { get; set; }
        public string City { get; set; }
        public List<OrderLine> OrderLines { get; set; }
    }
}
