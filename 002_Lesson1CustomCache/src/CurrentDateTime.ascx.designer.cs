namespace Lesson1_CustomCache
{
    public partial class CurrentDateTime
    {
        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
