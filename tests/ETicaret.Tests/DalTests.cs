/*
 * Checks the data-access classes directly against the shared SQLite file: stock changes, cart
 * counting and clearing, and the generic repository saving an order with its lines. Values are
 * always read back through fresh repositories or contexts.
 */
using System.Runtime.CompilerServices;
using ETicaretData.Context;
using ETicaretData.Entities;
using ETicaretDal.Abstract;
using ETicaretDal.Concrete;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ETicaret.Tests
{
    public class DalTests
    {
        // Every run starts from a fresh database file in the test's working folder.
        [ModuleInitializer]
        internal static void FreshDatabase()
        {
            File.Delete("eticaret.db");
            using (var context = new ETicaretContext())
            {
                context.Database.EnsureCreated();
            }
        }

        /// <summary>
        /// Reads through a new ProductDal so the value comes from the database.
        /// </summary>
        static int Stock(int id) => new ProductDal().Get(id).Stock;

        [Fact]
        public void AddStock_RaisesAndLowers_UnknownIdChangesNothing()
        {
            var dal = new ProductDal();
            int before = Stock(3);
            dal.AddStock(3, 7);
            Assert.Equal(before + 7, Stock(3));
            dal.AddStock(3, -10);
            // Net change is +7 then -10: with 200 in stock this reads 207, then 197, which is
            // before - 3.
            Assert.Equal(before - 3, Stock(3));

            var all = dal.GetAll().Select(p => p.Stock).ToList();
            // An unknown id is ignored without an exception, and every stock stays as it was.
            dal.AddStock(999, 5);
            Assert.Equal(all, dal.GetAll().Select(p => p.Stock).ToList());
        }

        [Fact]
        public async Task AddProductStock_RaisesStock_UnknownIdThrows()
        {
            using (var context = new ETicaretContext())
            {
                var dal = new SupplierDal(context);
                int before = Stock(2);
                await dal.AddProductStock(2, 4);
                Assert.Equal(before + 4, Stock(2));
                // Unlike AddStock, this method rejects an unknown product id.
                await Assert.ThrowsAsync<InvalidOperationException>(() => dal.AddProductStock(999, 4));
            }
        }

        [Fact]
        public async Task CartCountSumsQuantities_ClearEmptiesOneUserOnly()
        {
            using (var context = new ETicaretContext())
            {
                var dal = new CardItemDal(context);
                Assert.Equal(0, await dal.GetCartCountAsync(1001));
                await dal.AddToCartAsync(new CardItem { UserId = 1001, ProductId = 1, Quantity = 2 });
                await dal.AddToCartAsync(new CardItem { UserId = 1001, ProductId = 2, Quantity = 3 });
                await dal.AddToCartAsync(new CardItem { UserId = 1002, ProductId = 1, Quantity = 1 });
                // The count sums quantities, 2 + 3 = 5, not rows, and excludes user 1002's item.
                Assert.Equal(5, await dal.GetCartCountAsync(1001));

                await dal.ClearCartAsync(1001);
                Assert.Equal(0, await dal.GetCartCountAsync(1001));
                // Clearing is per user, so user 1002 keeps its single item.
                Assert.Equal(1, await dal.GetCartCountAsync(1002));
            }
        }

        [Fact]
        public void GenericRepository_AddsGetsAndListsOnItsOwnContext()
        {
            var order = new Order
            {
                OrderNumber = "test", OrderDate = DateTime.Now, UserName = "dal", Adress = "a", AdressTitle = "t", City = "c",
                OrderLines = new List<OrderLine> { new OrderLine { ProductId = 1, Quantity = 1 }, new OrderLine { ProductId = 2, Quantity = 2 } }
            };
            // Saving fills order.Id, and both lines are inserted with it as their OrderId.
            new OrderDal().Add(order);

            Assert.Equal("test", new OrderDal().Get(order.Id).OrderNumber);
            Assert.Equal(2, new OrderLineDal().GetAll().Count(l => l.OrderId == order.Id));
        }
    }
}
