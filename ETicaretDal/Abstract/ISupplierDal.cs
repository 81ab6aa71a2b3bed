using ETicaretBusiness.Abstract;
using ETicaretData.Entities;

namespace ETicaretDal.Abstract
{
    public interface ISupplierDal : IGenericRepository<Supplier>
    {
        /// <summary>
        /// In SupplierDal, an unknown id throws InvalidOperationException.
        /// </summary>
        Task AddProductStock(int productId, int quantityToAdd);
    }
}
