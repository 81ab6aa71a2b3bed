/*
 * Identity user with an int key, extended by a stored address.
 */
using Microsoft.AspNetCore.Identity;

namespace ETicaretData.Identity
{
    public class AppUser : IdentityUser<int>
    {
        public string Address { get; set; }
    }
}
