namespace Lesson1_CustomCache
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Lesson1_CustomCache.CurrentDateTime CurrentDateTime1;

        protected global::Lesson1_CustomCache.CurrentDateTime CurrentDateTime2;
    }
}
