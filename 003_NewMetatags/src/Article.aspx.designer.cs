namespace NewMetatags
{
    public partial class Articles
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnGetMetaInformations;
    }
}
