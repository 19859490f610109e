/*
 * Two Web Forms pages pass a category to a products page. Home redirects either to a query-string
 * URL or, through named routes, to URLs built from route values. Products reads the categoryId
 * route value and echoes it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Routing;

namespace Routing
{
    // Products page
    public class Products : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected GridView GridView1;
        protected SqlDataSource dsNorthwind;

        protected void Page_Load(object sender, EventArgs e)
        {
            // `as string` yields null when the key is absent or the value is not a string, and
            // then nothing is written.
            string categoryId = Page.RouteData.Values["categoryId"] as string;
            // Encoding makes characters such as < in the segment show as text rather than markup.
            if (!String.IsNullOrEmpty(categoryId))
                Response.Write(HttpUtility.HtmlEncode(categoryId));
        }
    }

    // Home page
    public class Home : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Button btnRouting;
        protected Button btnOldStyle;
        protected DropDownList DropDownList1;
        protected SqlDataSource dsNorthwind;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnOldStyle_Click(object sender, EventArgs e)
        {
            // Here the category travels as a query-string parameter, not as route data.
            Response.Redirect("~/ProductsOldStyle.aspx?CategoryId=1");
        }

        protected void btnRouting_Click(object sender, EventArgs e)
        {
            RouteValueDictionary routeValues = new RouteValueDictionary();
            // The integer 12 becomes URL text, so Products reads it back as the string "12".
            routeValues.Add("categoryId", 12);
            Response.RedirectToRoute("ProductsRoute", routeValues);
        }

        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RouteValueDictionary routeValues = new RouteValueDictionary();
            // The value is the selected ListItem object, turned into text when the URL is built.
            routeValues.Add("categoryName", DropDownList1.SelectedItem);
            Response.RedirectToRoute("ProductsRouteForCategoryName", routeValues);
        }
    }
}
