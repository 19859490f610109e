/*
 * Registers two page routes at application start, each capturing its URL segment as a route value
 * for Products.aspx.
 */
using System;
using System.Web;
using System.Web.Routing;

namespace Routing
{
    public class Global : HttpApplication
    {
        // The routes that Home redirects to; both show Products.aspx.
        protected void Application_Start(object sender, EventArgs e)
        {
            // /Products/12 matches this route with categoryId 12.
            RouteTable.Routes.MapPageRoute("ProductsRoute", "Products/{categoryId}", "~/Products.aspx");
            RouteTable.Routes.MapPageRoute("ProductsRouteForCategoryName", "Categories/{categoryName}", "~/Products.aspx");
        }
    }
}
