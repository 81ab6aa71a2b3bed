/*
 * Drives the whole site in memory through WebApplicationFactory: guest carts are checked through
 * the pages, customer carts as CardItem rows, and both check out into Order and OrderLine rows.
 * Each HttpClient keeps its own cookies, so one client is one visitor.
 */
using System.Net;
using System.Text.RegularExpressions;
using ETicaretData.Context;
using ETicaretData.Entities;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace ETicaret.Tests
{
    /// <summary>
    /// One factory, and so one running app and one database, serves every test in the class.
    /// </summary>
    public class ShopTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private readonly WebApplicationFactory<Program> _factory;

        public ShopTests(WebApplicationFactory<Program> factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Fails on any non-success status; the path is that of the final request after redirects,
        /// which is how tests detect a redirect, and the HTML is entity-decoded.
        /// </summary>
        static async Task<(string Path, string Html)> Send(Task<HttpResponseMessage> request)
        {
            var response = await request;
            response.EnsureSuccessStatusCode();
            return (response.RequestMessage.RequestUri.AbsolutePath, WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync()));
        }

        static async Task<string> Get(HttpClient client, string url) => (await Send(client.GetAsync(url))).Html;

        // Posts the form of the page at url with its antiforgery token.
        static async Task<(string Path, string Html)> Post(HttpClient client, string url, params (string, string)[] fields)
        {
            // The GET loads the form and sets the antiforgery cookie on this client; the regex
            // then takes the hidden token's value.
            string token = Regex.Match(await Get(client, url), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var form = fields.Select(f => KeyValuePair.Create(f.Item1, f.Item2)).Append(KeyValuePair.Create("__RequestVerificationToken", token));
            return await Send(client.PostAsync(url, new FormUrlEncodedContent(form)));
        }

        /// <summary>
        /// Turns each cart table row into Name:Quantity from its first and third cells, so a row
        /// with cells Kalem, a price and 2 gives Kalem:2.
        /// </summary>
        static string[] Rows(string html) =>
            Regex.Matches(html, "<tr><td>(\\w+)</td><td>[^<]*</td><td>(\\d+)</td>").Select(m => m.Groups[1].Value + ":" + m.Groups[2].Value).ToArray();

        /// <summary>
        /// UserName embeds the city so orders can be found by it; an empty city gives misafir- and
        /// fails validation on City.
        /// </summary>
        static (string, string)[] Shipping(string city) =>
            new[] { ("UserName", "misafir-" + city), ("Adress", "Cadde 1"), ("AdressTitle", "Ev"), ("City", city) };

        /// <summary>
        /// Requests run in order on one client, so each one adds to the same visitor's cart.
        /// </summary>
        async Task<HttpClient> Buy(HttpClient client, params int[] ids)
        {
            foreach (int id in ids)
            {
                await Get(client, "/Card/Buy/" + id);
            }
            return client;
        }

        /// <summary>
        /// Registers through the Identity UI, and the returned client keeps the sign-in cookie. The
        /// password has a digit, upper and lower case and a symbol, as Identity's default rules
        /// require.
        /// </summary>
        async Task<(HttpClient Client, int UserId)> SignUp(string email)
        {
            var client = _factory.CreateClient();
            await Post(client, "/Identity/Account/Register", ("Input.Email", email), ("Input.Password", "Sifre123!"), ("Input.ConfirmPassword", "Sifre123!"));
            using (var context = new ETicaretContext())
            {
                return (client, context.Users.Single(u => u.Email == email).Id);
            }
        }

        static List<string> CartRows(int userId)
        {
            using (var context = new ETicaretContext())
            {
                // Ordered by product id so expected arrays are stable, formatted
                // ProductId:Quantity.
                return context.CardItems.Where(c => c.UserId == userId).OrderBy(c => c.ProductId).Select(c => c.ProductId + ":" + c.Quantity).ToList();
            }
        }

        [Fact]
        public async Task Home_ListsProductsWithBuyLinks()
        {
            string html = await Get(_factory.CreateClient(), "/");
            foreach (var product in new ETicaretDal.Concrete.ProductDal().GetAll())
            {
                // Each product line shows its name, currency-formatted price and a buy link to its
                // id.
                Assert.Contains(product.Name + " - " + product.Price.ToString("c") + " <a href=\"/Card/Buy/" + product.Id + "\">", html);
            }
            Assert.Contains("href=\"/Identity/Account/Register\"", html);
        }

        [Fact]
        public async Task Guest_BuyTwice_RaisesQuantity_UnknownIdAddsNothing()
        {
            // 999 adds nothing; buying 1 again returns the cart with Kalem at 2 and Defter at 1.
            var client = await Buy(_factory.CreateClient(), 999, 1, 2);
            Assert.Equal(new[] { "Kalem:2", "Defter:1" }, Rows(await Get(client, "/Card/Buy/1")));
        }

        [Fact]
        public async Task Guest_Cart_ShowsLinesAndTotal()
        {
            var client = await Buy(_factory.CreateClient(), 1, 1, 2);
            string html = await Get(client, "/Card");
            Assert.Contains("<a href=\"/Card/Remove/2\">", html);
            // 2 × 10 for Kalem plus 25.5 for Defter gives 45.5.
            Assert.Contains("Toplam: " + 45.5m.ToString("c"), html);
        }

        [Fact]
        public async Task Guest_Remove_LowersThenDropsLine()
        {
            var client = await Buy(_factory.CreateClient(), 1, 1, 2);
            // Removing Kalem lowers it from 2 to 1; removing Defter at quantity 1 drops its line.
            Assert.Equal(new[] { "Kalem:1", "Defter:1" }, Rows(await Get(client, "/Card/Remove/1")));
            Assert.Equal(new[] { "Kalem:1" }, Rows(await Get(client, "/Card/Remove/2")));
        }

        [Fact]
        public async Task Guest_CheckOutForm_IsEmpty()
        {
            string html = await Get(_factory.CreateClient(), "/Card/CheckOut");
            // A guest gets all four shipping inputs empty.
            Assert.Equal(4, Regex.Matches(html, "<input type=\"text\"[^>]* value=\"\" />").Count);
        }

        [Fact]
        public async Task Guest_PlaceOrder_ValidatesSavesAndEmptiesCart()
        {
            var client = _factory.CreateClient();
            // Posting valid details with an empty cart redirects to the shop front.
            Assert.Equal("/", (await Post(client, "/Card/CheckOut", Shipping("Bos"))).Path);

            await Buy(client, 1, 1, 2);
            var invalid = await Post(client, "/Card/CheckOut", Shipping(""));
            // An empty City re-renders the form with its message, and the cart stays for the next
            // post.
            Assert.Contains("Şehir gerekli.</span>", invalid.Html);

            var placed = await Post(client, "/Card/CheckOut", Shipping("Ankara"));
            Assert.Empty(Rows(placed.Html));
            using (var context = new ETicaretContext())
            {
                Assert.False(context.Orders.Any(o => o.UserName == "misafir-"));
                var order = context.Orders.Single(o => o.UserName == "misafir-Ankara");
                Assert.Equal((EnumOrderState.Waiting, 45.5m, "Cadde 1", "Ev", "Ankara"), (order.orderState, order.Total, order.Adress, order.AdressTitle, order.City));
                // Line totals are quantity times unit price, 2 × 10 = 20 and 1 × 25.5, and add up
                // to the order's 45.5.
                Assert.Equal(new[] { (1, 2, 20m), (2, 1, 25.5m) }, context.OrderLines.Where(l => l.OrderId == order.Id).OrderBy(l => l.ProductId)
                    .Select(l => ValueTuple.Create(l.ProductId, l.Quantity, l.TotalPrice)));
            }
        }

        [Fact]
        public async Task Customer_SignsUpAndSignsIn_WrongPasswordRefused()
        {
            await SignUp("giris@test.com");
            var client = _factory.CreateClient();
            var refused = await Post(client, "/Identity/Account/Login", ("Input.Email", "giris@test.com"), ("Input.Password", "Yanlis123!"));
            Assert.Contains("Invalid login attempt.", refused.Html);
            // Still a guest, this client gets the checkout page in place even with an empty cart.
            Assert.Equal("/Card/CheckOut", (await Send(client.GetAsync("/Card/CheckOut"))).Path);

            await Post(client, "/Identity/Account/Login", ("Input.Email", "giris@test.com"), ("Input.Password", "Sifre123!"));
            // A signed-in customer with an empty cart is sent to the shop front.
            Assert.Equal("/", (await Send(client.GetAsync("/Card/CheckOut"))).Path);
        }

        [Fact]
        public async Task Customer_Buy_StoresRows_UnknownIdGoesBackToCart()
        {
            var (client, userId) = await SignUp("al@test.com");
            await Buy(client, 1, 1, 3);
            Assert.Equal(new[] { "1:2", "3:1" }, CartRows(userId));
            // An unknown id sends a customer back to the cart page and leaves the rows unchanged.
            Assert.Equal("/Card", (await Send(client.GetAsync("/Card/Buy/999"))).Path);
            Assert.Equal(new[] { "1:2", "3:1" }, CartRows(userId));
        }

        [Fact]
        public async Task Customer_Cart_ShowsOwnRowsAndTotal()
        {
            var (first, _) = await SignUp("bir@test.com");
            var (second, _) = await SignUp("iki@test.com");
            await Buy(first, 1);
            await Buy(second, 2, 2);
            string html = await Get(first, "/Card");
            // Each customer sees only their own rows: the first has Kalem once, with a total of
            // 10.
            Assert.Equal(new[] { "Kalem:1" }, Rows(html));
            Assert.Contains("Toplam: " + 10m.ToString("c"), html);
            Assert.Equal(new[] { "Defter:2" }, Rows(await Get(second, "/Card")));
        }

        [Fact]
        public async Task Customer_Remove_LowersThenDeletesRow()
        {
            var (client, userId) = await SignUp("sil@test.com");
            await Buy(client, 1, 1, 2);
            await Get(client, "/Card/Remove/1");
            // The row for product 1 drops from 2 to 1; the row for product 2 is deleted at
            // quantity 1.
            Assert.Equal(new[] { "1:1", "2:1" }, CartRows(userId));
            await Get(client, "/Card/Remove/2");
            Assert.Equal(new[] { "1:1" }, CartRows(userId));
        }

        [Fact]
        public async Task Customer_CheckOutForm_IsFilled()
        {
            var (client, _) = await SignUp("form@test.com");
            await Buy(client, 3);
            string html = await Get(client, "/Card/CheckOut");
            // A customer's form comes prefilled: UserName is the account email, with a preset
            // address title and city.
            Assert.Contains("name=\"UserName\" value=\"form@test.com\"", html);
            Assert.Contains("name=\"AdressTitle\" value=\"Ev Adresi\"", html);
            Assert.Contains("name=\"City\" value=\"İstanbul\"", html);
        }

        [Fact]
        public async Task Customer_PlaceOrder_SavesUnderUserNameAndClearsRows()
        {
            var (client, userId) = await SignUp("siparis@test.com");
            await Buy(client, 1, 2);
            await Post(client, "/Card/CheckOut", Shipping("Izmir"));
            Assert.Empty(CartRows(userId));
            using (var context = new ETicaretContext())
            {
                // Found by the account email, although the form posted misafir-Izmir.
                var order = context.Orders.Single(o => o.UserName == "siparis@test.com");
                Assert.Equal(2, context.OrderLines.Count(l => l.OrderId == order.Id));
            }
        }
    }
}
