/*
 * Raises a product's stock for the supplier data layer by loading the product through the injected
 * context, adding the given quantity and saving, or throwing when no product has that id.
 */
using System;
using System.Threading.Tasks;
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretData.Entities;
using ETicaretDal.Abstract;
using Microsoft.EntityFrameworkCore;

namespace ETicaretDal.Concrete
{
    public class SupplierDal : GenericRepository<Supplier, ETicaretContext>, ISupplierDal
    {
        /// <summary>
        /// This is kept separately from the base repository so that stock updates go through this
        /// injected context.
        /// </summary>
        private readonly ETicaretContext _context;

        public SupplierDal(ETicaretContext context)
        {
            _context = context;
        }

        public async Task AddProductStock(int productId, int quantityToAdd)
        {
            // This uses the injected context, so SaveChangesAsync also saves that context's other
            // tracked changes.
            var product = await _context.Set<Product>().FirstOrDefaultAsync(p => p.Id == productId);

            if (product != null)
            {
                // Nothing bounds quantityToAdd, so a negative value lowers the stock: 10 plus -3
                // gives 7.
                product.Stock += quantityToAdd; 
                await _context.SaveChangesAsync();
            }
            else
            {
                // Nothing is saved on this path.
                throw new InvalidOperationException("Ürün bulunamadı!");
            }
        }

    }
}
