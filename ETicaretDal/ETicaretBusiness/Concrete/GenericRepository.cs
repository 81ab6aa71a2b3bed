/*
 * Implements the generic contract over any Entity Framework context that has a parameterless
 * constructor, so nothing is tracked between calls.
 */
using ETicaretBusiness.Abstract;
using Microsoft.EntityFrameworkCore;

namespace ETicaretBusiness.Concrete
{
    /// <summary>
    /// Each call uses its own short-lived context.
    /// </summary>
    public class GenericRepository<TEntity, TContext> : IGenericRepository<TEntity>
        where TEntity : class
        where TContext : DbContext, new()
    {
        public TEntity Get(int id)
        {
            using (var context = new TContext())
            {
                // Find looks up by primary key and yields null when no row matches.
                return context.Set<TEntity>().Find(id);
            }
        }

        public List<TEntity> GetAll()
        {
            using (var context = new TContext())
            {
                return context.Set<TEntity>().ToList();
            }
        }

        public void Add(TEntity entity)
        {
            using (var context = new TContext())
            {
                context.Set<TEntity>().Add(entity);
                // Add also tracks entities reachable from this one, so an order's lines are
                // inserted with it and generated ids are filled in.
                context.SaveChanges();
            }
        }
    }
}
