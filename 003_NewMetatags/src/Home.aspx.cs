/*
 * Web Forms page where one button copies two text boxes into the page's meta description and
 * keywords, and another button writes those meta values into the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NewMetatags
{
    public partial class Home : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnSetInformations_Click(object sender, EventArgs e)
        {
            // The description comes from the description box and the keywords from the keywords
            // box.
            this.Page.MetaDescription = txtDescription.Text;
            this.Page.MetaKeywords = txtKeywords.Text;
        }

        protected void btnGetMetaInformations_Click(object sender, EventArgs e)
        {
            // HtmlEncode makes text typed into the boxes appear as plain text and not as markup.
            Response.Write(string.Format("<b>Meta Tags =</b> {0} <br/><b>Meta Description =</b>{1}", HttpUtility.HtmlEncode(this.Page.MetaKeywords), HttpUtility.HtmlEncode(this.Page.MetaDescription)));
        }
    }
}
