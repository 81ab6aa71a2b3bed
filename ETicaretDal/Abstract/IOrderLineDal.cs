/*
 * Order-line repository contract, inheriting only the generic Get, GetAll and Add.
 */
using ETicaretBusiness.Abstract;
using ETicaretData.Entities;

namespace ETicaretDal.Abstract
{
    public interface IOrderLineDal : IGenericRepository<OrderLine>
    {
    }
}
