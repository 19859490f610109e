<%@ Page Language="C#" Inherits="NewMetatags.Articles" MetaKeywords="asp.net, meta tags" MetaDescription="Tags & descriptions from the page directive" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Article</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnGetMetaInformations" runat="server" Text="Get" OnClick="btnGetMetaInformations_Click" />
    </form>
</body>
</html>
