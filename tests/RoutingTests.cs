/*
 * Tests the routing lesson on port 8005 from Home.aspx. Each post back follows the redirect, and
 * site.Location gives the final URL, which is checked together with which product rows appear.
 */
using Xunit;

namespace Tests
{
    public class RoutingSite : Site
    {
        public RoutingSite() : base("005_Routing/src", 8005, "Home.aspx") { }
    }

    public class RoutingTests : SiteTests<RoutingSite>
    {
        public RoutingTests(RoutingSite site) : base(site) { }

        [Fact]
        public void ChoosingACategoryRedirectsToItsNamedRoute()
        {
            Assert.Contains("<option value=\"4\">Dairy Products</option>", site.Get("Home.aspx"));

            // __EVENTTARGET names the dropdown as the control that raised the post back, with 4 as
            // its selected value.
            var page = site.PostBack("Home.aspx", "__EVENTTARGET", "DropDownList1", "DropDownList1", "4");

            // The category's name, with its space percent-encoded, ends the URL, so the redirect
            // used the name route and not the id route.
            Assert.EndsWith("/Categories/Dairy%20Products", site.Location.AbsoluteUri);
            Assert.Contains("<td>Queso Cabrales</td>", page);
            Assert.DoesNotContain("<td>Chai</td>", page);
        }

        [Fact]
        public void RoutingRedirectsToCategory12()
        {
            var page = site.PostBack("Home.aspx", "btnRouting", "Routing");

            Assert.EndsWith("/Products/12", site.Location.AbsoluteUri);
            Assert.StartsWith("12", page);
            Assert.Contains("<td>Konbu</td>", page);
            Assert.DoesNotContain("<td>Chai</td>", page);
        }

        [Fact]
        public void OldStyleListsCategory1FromTheQueryString()
        {
            var page = site.PostBack("Home.aspx", "btnOldStyle", "Old style");

            Assert.EndsWith("/ProductsOldStyle.aspx?CategoryId=1", site.Location.AbsoluteUri);
            Assert.Contains("<td>Chai</td>", page);
            Assert.DoesNotContain("<td>Konbu</td>", page);
        }
    }
}
