/*
 * Serves the shop front, passing every product to the Index view.
 */
using ETicaretDal.Abstract;
using Microsoft.AspNetCore.Mvc;

namespace ETicaretUI.Controllers
{
    public class HomeController : Controller
    {
        private readonly IProductDal _productDal;

        /// <summary>
        /// The product repository comes from the scoped registration at startup.
        /// </summary>
        public HomeController(IProductDal productDal)
        {
            _productDal = productDal;
        }

        public IActionResult Index()
        {
            return View(_productDal.GetAll());
        }
    }
}
