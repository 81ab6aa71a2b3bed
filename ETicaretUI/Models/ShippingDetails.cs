/*
 * Checkout form model: all four shipping fields are required, and each empty one fails validation
 * with its own message, which the checkout page shows.
 */
using System.ComponentModel.DataAnnotations;

namespace ETicaretUI.Models
{
    public class ShippingDetails
    {
        [Required(ErrorMessage = "Kullanıcı adı gerekli.")]
        public string UserName { get; set; }

        [Required(ErrorMessage = "Adres gerekli.")]
        public string Adress { get; set; }

        [Required(ErrorMessage = "Adres başlığı gerekli.")]
        public string AdressTitle { get; set; }

        [Required(ErrorMessage = "Şehir gerekli.")]
        public string City { get; set; }
    }
}
