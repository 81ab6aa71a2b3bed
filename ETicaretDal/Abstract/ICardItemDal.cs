using ETicaretBusiness.Abstract;
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretData.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ETicaretDal.Abstract
{
    public interface ICardItemDal : IGenericRepository<CardItem>
    {
        Task AddToCartAsync(CardItem cartItem); // Add item to cart
        Task UpdateCartItemAsync(CardItem cartItem); // Update item in cart
        Task<CardItem> GetCartItemAsync(int userId, int productId); // Get cart item by user and product
        Task RemoveFromCartAsync(CardItem cartItem); // Remove item from cart
        Task<List<CardItem>> GetCartItemsAsync(int userId); // Get all cart items for a user
        Task<int> GetCartCountAsync(int userId); // Get number of items in user's cart
        Task ClearCartAsync(int userId); // Clear all items in cart for a user
    }

    /// <summary>
    /// Every method saves at once on the injected context, so pending changes made elsewhere on it
    /// are saved too.
    /// </summary>
    public class CardItemDal : GenericRepository<CardItem, ETicaretContext>, ICardItemDal
    {
        private readonly ETicaretContext _context;

        public CardItemDal(ETicaretContext context)
        {
            _context = context;
        }

        // Add an item to the cart
        public async Task AddToCartAsync(CardItem cartItem)
        {
            // This inserts a new row, and an existing row for the same user and product is not
            // looked up here.
            _context.CardItems.Add(cartItem);
            await _context.SaveChangesAsync();
        }

        // Remove an item from the cart
        public async Task RemoveFromCartAsync(CardItem cartItem)
        {
            _context.CardItems.Remove(cartItem);
            await _context.SaveChangesAsync();
        }

        // Get all cart items for a specific user
        public async Task<List<CardItem>> GetCartItemsAsync(int userId)
        {
            return await _context.CardItems
                .Include(ci => ci.Product) // Include product details
                .Where(ci => ci.UserId == userId)
                .ToListAsync();
        }

        // Get the total count of items in the user's cart
        public async Task<int> GetCartCountAsync(int userId)
        {
            // This sums quantities, not rows, so lines of 2 and 3 give 5, and an empty cart gives
            // 0.
            return await _context.CardItems
                .Where(ci => ci.UserId == userId)
                .SumAsync(ci => ci.Quantity); // Sum of all quantities in the cart
        }

        // Clear all items from the cart for a specific user
        public async Task ClearCartAsync(int userId)
        {
            // Rows are loaded before removal, so an empty cart removes and saves nothing.
            var cartItems = await _context.CardItems
                .Where(ci => ci.UserId == userId)
                .ToListAsync();
            _context.CardItems.RemoveRange(cartItems);
            await _context.SaveChangesAsync();
        }
        // Get a cart item by userId and productId
        public async Task<CardItem> GetCartItemAsync(int userId, int productId)
        {
            // Returns null when the user has no row for this product.
            return await _context.CardItems
                .FirstOrDefaultAsync(ci => ci.UserId == userId && ci.ProductId == productId);
        }

        // Update cart item
        public async Task UpdateCartItemAsync(CardItem cartItem)
        {
            // Update marks every column modified and attaches an untracked entity.
            _context.CardItems.Update(cartItem);
            await _context.SaveChangesAsync();
        }
    }
}
