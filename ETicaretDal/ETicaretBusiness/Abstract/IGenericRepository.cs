/*
 * Minimal data-access contract: fetch one entity by integer key, list all, add one.
 */
namespace ETicaretBusiness.Abstract
{
    public interface IGenericRepository<T> where T : class
    {
        T Get(int id);
        List<T> GetAll();
        void Add(T entity);
    }
}
