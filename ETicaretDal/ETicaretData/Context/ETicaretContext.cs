/*
 * Entity Framework context for the shop: Identity tables keyed by int for AppUser, plus sets for
 * cart items, products, categories, orders, order lines and suppliers, stored in a SQLite file.
 */
using ETicaretData.Entities;
using ETicaretData.Identity;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace ETicaretData.Context
{
    public class ETicaretContext : IdentityDbContext<AppUser, IdentityRole<int>, int>
    {
        public DbSet<CardItem> CardItems { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<Order> Orders { get; set; }
        public DbSet<OrderLine> OrderLines { get; set; }
        public DbSet<Supplier> Suppliers { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Configuring here lets the context be built with new(), as the repositories and tests
            // do; the file path is relative to the working directory.
            optionsBuilder.UseSqlite("Data Source=eticaret.db");
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Runs first so the Identity tables are mapped before the seed rows are added.
            base.OnModelCreating(builder);
            builder.Entity<Product>().HasData(
                new Product { Id = 1, Name = "Kalem", Price = 10m, Stock = 100 },
                new Product { Id = 2, Name = "Defter", Price = 25.5m, Stock = 50 },
                new Product { Id = 3, Name = "Silgi", Price = 5m, Stock = 200 });
        }
    }
}
