/*
 * Tests the meta tags lesson on port 8003: one post back sets the home page's tags from typed
 * text, and another reads the article's tags from its page directive.
 */
using Xunit;

namespace Tests
{
    public class NewMetatagsSite : Site
    {
        public NewMetatagsSite() : base("003_NewMetatags/src", 8003, "Home.aspx") { }
    }

    public class NewMetatagsTests : SiteTests<NewMetatagsSite>
    {
        public NewMetatagsTests(NewMetatagsSite site) : base(site) { }

        [Fact]
        public void SetRendersTheTypedTextAsTheHomePagesMetaTags()
        {
            var page = site.PostBack("Home.aspx", "txtDescription", "Lessons on ASP.NET 4", "txtKeywords", "meta, tags",
                "btnSetInformations", "Set");

            // Only the text up to </head> is searched, so the typed values echoed in the form's
            // inputs cannot satisfy the asserts.
            var head = page.Substring(0, page.IndexOf("</head>"));
            Assert.Contains("<meta name=\"description\" content=\"Lessons on ASP.NET 4\" />", head);
            Assert.Contains("<meta name=\"keywords\" content=\"meta, tags\" />", head);
        }

        [Fact]
        public void GetWritesTheArticlesDirectiveMetaTagsHtmlEncoded()
        {
            var page = site.PostBack("Article.aspx", "btnGetMetaInformations", "Get");

            // The ampersand from the directive must arrive as &amp;.
            Assert.StartsWith("<b>Meta Tags =</b> asp.net, meta tags <br/><b>Meta Description =</b>Tags &amp; descriptions from the page directive", page);
        }
    }
}
