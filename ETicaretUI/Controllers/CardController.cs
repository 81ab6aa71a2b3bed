/*
 * Keeps a shopping cart and turns it into an order, with two storage paths picked by whether the
 * request is signed in. Guest carts live as a JSON list in the session under the key "Cart", and
 * each item carries its full Product. Signed-in carts are database rows reached through the
 * cart-item data access object and keyed by the numeric user id. Index, Buy and Remove show or
 * change the cart. CheckOut fills in shipping details, then passes the cart to SaveOrder and
 * empties the cart only after the order is added.
 */
using ETicaretBusiness.Concrete;
using ETicaretData.Context;
using ETicaretDal.Abstract;
using ETicaretDal.Concrete;
using ETicaretData.Entities;
using ETicaretData.Helpers;
using ETicaretUI.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using ETicaretData.Identity;

namespace ETicaretUI.Controllers
{
    public class CardController : Controller
    {
        private readonly IOrderDal _orderDal;
        private readonly IProductDal _productDal;
        private readonly UserManager<AppUser> _userManager;

        private readonly ICardItemDal _cardItemDal; //sepet verilerini veri tabanina cekecegimiz icin ekledik.


        public CardController(IOrderDal orderDal, IProductDal productDal, UserManager<AppUser> userManager, ICardItemDal cardItemDal)
        {
            _orderDal = orderDal;
            _productDal = productDal;
            _userManager = userManager;
            _cardItemDal = cardItemDal;
        }

        /// <summary>
        /// Shows the cart from whichever store applies and puts the formatted grand total in
        /// ViewBag.Total.
        /// </summary>
        public IActionResult Index()
        {
            if (!User.Identity.IsAuthenticated)
            {
                // A missing session entry becomes an empty list, so the page shows an empty cart
                // with a zero total instead of failing.
                List<CardItem> cart = SessionHelper.GetObjectFromJson<List<CardItem>>(HttpContext.Session, "Cart")
                                    ?? new List<CardItem>();

                // The total is the sum of price times quantity, formatted as currency for the
                // current culture; for example 15 × 2 plus 5 × 1 gives 35.
                ViewBag.Total = cart.Sum(x => x.Product.Price * x.Quantity).ToString("c");

                return View(cart);
            }
            else
            {
                // The identity user id is parsed as an int, so a non-numeric id throws
                // FormatException. The sum below reads Product on every item, so the items
                // returned must carry their product.
                int userId = int.Parse(_userManager.GetUserId(User));
                var cartItems = _cardItemDal.GetCartItemsAsync(userId).Result;
                ViewBag.Total = cartItems.Sum(x => x.Product.Price * x.Quantity).ToString("c");
                return View(cartItems);
            }
        }

        /// <summary>
        /// Adds one unit of product id to the cart. A product already in the cart has its quantity
        /// raised by one; otherwise a new line starts at quantity 1.
        /// </summary>
        public IActionResult Buy(int id)
        {
            if (!User.Identity.IsAuthenticated)
            {
                List<CardItem> cart = SessionHelper.GetObjectFromJson<List<CardItem>>(HttpContext.Session, "Cart") ?? new List<CardItem>();

                // Lines are matched on ProductId, so each product appears in the guest cart at
                // most once.
                int index = cart.FindIndex(c => c.ProductId == id);

                if (index == -1)
                {
                    // The product is loaded only for a new line. An unknown id leaves the cart
                    // unchanged and just redirects.
                    Product product = _productDal.Get(id);

                    if (product == null)
                    {
                        return RedirectToAction("Index");
                    }

                    cart.Add(new CardItem
                    {
                        ProductId = id,
                        Product = product,
                        Quantity = 1
                    });
                }
                else
                {
                    cart[index].Quantity++;
                }

                // The whole list is written back under "Cart" so that the added line or the new
                // quantity is there on the next request.
                SessionHelper.SetObjectAsJson(HttpContext.Session, "Cart", cart);

                return RedirectToAction("Index");
            }
            else
            {
                int userId = int.Parse(_userManager.GetUserId(User));

                // The product is checked before the cart is read, so no row is created for an id
                // with no product.
                Product product = _productDal.Get(id);

                if (product == null)
                {
                    ModelState.AddModelError("Ürün bulunamadı", "Ürün bulunamadı.");
                    return RedirectToAction("Index");
                }


                var cartItem = _cardItemDal.GetCartItemAsync(userId, id).Result;

                if(cartItem == null)
                {
                    // The new row holds only the ids and the quantity; no Product object is set on
                    // it here.
                    cartItem = new CardItem
                    {
                        ProductId = id,
                        UserId = userId,
                        Quantity = 1
                    };
                    _cardItemDal.AddToCartAsync(cartItem).Wait();
                }
                else
                {
                    cartItem.Quantity++;
                    _cardItemDal.UpdateCartItemAsync(cartItem).Wait();
                }
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// Prepares the shipping form. Guests get an empty form. Signed-in users with an empty cart
        /// are sent to the home page.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> CheckOut()
        {
            if (!User.Identity.IsAuthenticated)
            {
                return View(new ShippingDetails());
            }

            int userId = int.Parse(_userManager.GetUserId(User));
            List<CardItem> cartItems = await _cardItemDal.GetCartItemsAsync(userId);

            if (cartItems == null || cartItems.Count < 1)
            {
                ModelState.AddModelError("urun yok", "sepette urun yok");
                return RedirectToAction("Index", "Home");
            }

            AppUser user = await _userManager.GetUserAsync(User);

            // The user name and address come from the account. The address title and city are
            // fixed starting values the user can change on the form.
            ShippingDetails shippingDetails = new ShippingDetails
            {
                UserName = user.UserName,
                Adress = user.Address,
                AdressTitle = "Ev Adresi",
                City = "İstanbul"
            };

            return View(shippingDetails);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> CheckOut(ShippingDetails detail)
        {
            // An invalid form is shown again with the posted values, and no cart is read.
            if (!ModelState.IsValid)
            {
                return View(detail);
            }

            if (!User.Identity.IsAuthenticated)
            {
                List<CardItem> cart = SessionHelper.GetObjectFromJson<List<CardItem>>(HttpContext.Session, "Cart");

                if (cart == null || cart.Count < 1)
                {
                    ModelState.AddModelError("ürün yok sepette", "Sepette ürün yok.");
                    return RedirectToAction("Index", "Home");
                }

                // The order is saved before the session cart is replaced by an empty list, so if
                // saving throws, the cart is kept.
                SaveOrder(cart, detail);
                SessionHelper.SetObjectAsJson(HttpContext.Session, "Cart", new List<CardItem>());
                return RedirectToAction("Index");
            }
            else
            {
                int userId = int.Parse(_userManager.GetUserId(User));
                var cartItems = await _cardItemDal.GetCartItemsAsync(userId);

                if (cartItems == null || cartItems.Count < 1)
                {
                    ModelState.AddModelError("ürün yok sepette", "Sepette ürün yok.");
                    return RedirectToAction("Index", "Home");
                }

                // A signed-in order always takes the account's user name and ignores any name
                // posted in the form.
                detail.UserName = _userManager.GetUserName(User);
                SaveOrder(cartItems, detail);
                // The database cart is cleared only after SaveOrder returns.
                await _cardItemDal.ClearCartAsync(userId);
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// Builds one Order with one OrderLine for each cart item and adds it through the order
        /// data access object. Every item must have its Product loaded, because price and id are
        /// read from it.
        /// </summary>
        private void SaveOrder(List<CardItem> cart, ShippingDetails detail)
        {
            // The "N" format gives the GUID as 32 hex digits without hyphens, which serves as a
            // unique order number.
            string orderNumber = Guid.NewGuid().ToString("N");

            Order order = new Order();
            order.OrderNumber = orderNumber;
            // The order total equals the sum of the line totals; for example 25 × 2 plus 10 × 1
            // gives 60.
            order.Total = cart.Sum(x => x.Product.Price * x.Quantity);
            order.OrderDate = DateTime.Now;
            order.orderState = EnumOrderState.Waiting;
            order.UserName = detail.UserName;
            order.Adress = detail.Adress;
            order.AdressTitle = detail.AdressTitle;
            order.City = detail.City;
            order.OrderLines = new List<OrderLine>();

            foreach (var item in cart)
            {
                var orderLine = new OrderLine();
                orderLine.Quantity = item.Quantity;
                orderLine.TotalPrice = item.Quantity * item.Product.Price;
                // The product id is taken from the loaded Product, not from the item's ProductId
                // field.
                orderLine.ProductId = item.Product.Id;
                order.OrderLines.Add(orderLine);
            }

            _orderDal.Add(order);
        }




        private int isExits(List<CardItem> cart, int id)
        {
            for (int i = 0; i < cart.Count; i++)
            {
                if (cart[i].Product.Id.Equals(id))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Takes one unit of a product out of the cart. A quantity of 3 becomes 2, while a quantity
        /// of 1 removes the line. An id that is not in the cart changes nothing.
        /// </summary>
        public IActionResult Remove(int id)
        {
            if (!User.Identity.IsAuthenticated)
            {
                List<CardItem> cart = SessionHelper.GetObjectFromJson<List<CardItem>>(HttpContext.Session, "Cart");

                if (cart != null)
                {
                    int index = cart.FindIndex(c => c.ProductId == id);

                    if (index != -1)
                    {
                        if (cart[index].Quantity > 1)
                        {
                            cart[index].Quantity--;
                        }
                        else
                        {
                            cart.RemoveAt(index);
                        }
                    }
                }

                SessionHelper.SetObjectAsJson(HttpContext.Session, "Cart", cart);

                return RedirectToAction("Index");
            }
            else
            {
                int userId = int.Parse(_userManager.GetUserId(User));

                // The signed-in path follows the same rule: it updates the row while the quantity
                // stays above zero and deletes the row when the last unit goes.
                var cartItem = _cardItemDal.GetCartItemAsync(userId, id).Result;

                if(cartItem != null)
                {
                    if (cartItem.Quantity > 1)
                    {
                        cartItem.Quantity--;
                        _cardItemDal.UpdateCartItemAsync(cartItem).Wait();
                    }
                    else
                    {
                        _cardItemDal.RemoveFromCartAsync(cartItem).Wait();
                    }
                }
                return RedirectToAction("Index");
            }
        }
    }
}
