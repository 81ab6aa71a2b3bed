/*
 * Order states; newly placed orders are stored as Waiting.
 */
namespace ETicaretData.Entities
{
    public enum EnumOrderState
    {
        Waiting
    }
}
