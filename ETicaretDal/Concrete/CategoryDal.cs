/*
 * Category repository whose body is empty, so its data access comes entirely from
 * GenericRepository over ETicaretContext.
 */
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretData.Entities;
using ETicaretDal.Abstract;

namespace ETicaretDal.Concrete
{
    public class CategoryDal : GenericRepository<Category, ETicaretContext>, ICategoryDal
    {
    }
}
