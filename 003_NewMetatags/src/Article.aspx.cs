/*
 * Web Forms page whose button click writes the page's current meta keywords and description into
 * the response, HTML-encoded so any markup in them shows as text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NewMetatags
{
    public partial class Articles : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnGetMetaInformations_Click(object sender, EventArgs e)
        {
            // Keywords fill placeholder {0} and the description fills {1}.
            Response.Write(string.Format("<b>Meta Tags =</b> {0} <br/><b>Meta Description =</b>{1}", HttpUtility.HtmlEncode(this.Page.MetaKeywords), HttpUtility.HtmlEncode(this.Page.MetaDescription)));
        }
    }
}
