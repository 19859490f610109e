<%@ Page Language="C#" Inherits="NewMetatags.Home" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Home</title>
</head>
<body>
    <form id="form1" runat="server">
        Description: <asp:TextBox ID="txtDescription" runat="server" /><br />
        Keywords: <asp:TextBox ID="txtKeywords" runat="server" /><br />
        <asp:Button ID="btnSetInformations" runat="server" Text="Set" OnClick="btnSetInformations_Click" />
        <asp:Button ID="btnGetMetaInformations" runat="server" Text="Get" OnClick="btnGetMetaInformations_Click" />
    </form>
</body>
</html>
