/*
 * Order line repository with an empty body, inheriting its operations from GenericRepository over
 * ETicaretContext.
 */
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretData.Entities;
using ETicaretDal.Abstract;

namespace ETicaretDal.Concrete
{
    public class OrderLineDal : GenericRepository<OrderLine, ETicaretContext>, IOrderLineDal
    {
    }
}
