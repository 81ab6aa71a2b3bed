/*
 * Extends the generic product repository with a stock adjustment operation.
 */
using ETicaretBusiness.Abstract;
using ETicaretData.Entities;

namespace ETicaretDal.Abstract
{
    public interface IProductDal : IGenericRepository<Product>
    {
        void AddStock(int productId, int amount);
    }
}
