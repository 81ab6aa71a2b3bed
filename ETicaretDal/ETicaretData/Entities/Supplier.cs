/*
 * Supplier record with an integer key and name.
 */
namespace ETicaretData.Entities
{
    public class Supplier
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
