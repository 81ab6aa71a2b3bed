/*
 * Boots the shop: registers MVC, Razor Pages, session, the context, Identity over it and one
 * scoped repository per entity, creates the database, then sets up the request pipeline and
 * routes.
 */
using ETicaretData.Context;
using ETicaretData.Identity;
using ETicaretDal.Abstract;
using ETicaretDal.Concrete;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews();
builder.Services.AddRazorPages();
builder.Services.AddSession();
builder.Services.AddDbContext<ETicaretContext>();
builder.Services.AddDefaultIdentity<AppUser>().AddEntityFrameworkStores<ETicaretContext>();

builder.Services.AddScoped<ICategoryDal, CategoryDal>();
builder.Services.AddScoped<IOrderDal, OrderDal>();
builder.Services.AddScoped<IOrderLineDal, OrderLineDal>();
builder.Services.AddScoped<IProductDal, ProductDal>();
builder.Services.AddScoped<ISupplierDal, SupplierDal>();
builder.Services.AddScoped<ICardItemDal, CardItemDal>();

var app = builder.Build();

// A separate context creates the SQLite schema and seed rows before the first request;
// EnsureCreated does nothing if the database already exists.
using (var context = new ETicaretContext())
{
    context.Database.EnsureCreated();
}

app.UseSession();
app.UseAuthentication();
app.UseAuthorization();

app.MapStaticAssets();
app.MapRazorPages();
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");

app.Run();
