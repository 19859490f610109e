namespace NewMetatags
{
    public partial class Home
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnGetMetaInformations;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.TextBox txtKeywords;

        protected global::System.Web.UI.WebControls.Button btnSetInformations;
    }
}
