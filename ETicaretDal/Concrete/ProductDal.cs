/*
 * Product repository that adds a stock adjustment by product id.
 */
using ETicaretBusiness.Abstract;
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretData.Entities;
using ETicaretDal.Abstract;

namespace ETicaretDal.Concrete
{
    public class ProductDal : GenericRepository<Product, ETicaretContext>, IProductDal
    {
        public void AddStock(int productId, int amount)
        {
            // A new context is created here and disposed once the change is saved.
            using (var context = new ETicaretContext())
            {
                var product = context.Products.Find(productId);
                // An unknown id does nothing and saves nothing.
                if (product != null)
                {
                    // A negative amount lowers stock, e.g. Stock 10 with amount -3 becomes 7.
                    product.Stock += amount;
                    context.SaveChanges();
                }
            }
        }

    }
}
