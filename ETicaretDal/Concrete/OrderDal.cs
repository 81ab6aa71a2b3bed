/*
 * Order repository with an empty body, inheriting its operations from GenericRepository.
 */
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretData.Entities;
using ETicaretDal.Abstract;

namespace ETicaretDal.Concrete
{
    public class OrderDal : GenericRepository<Order, ETicaretContext>, IOrderDal
    {
    }
}
