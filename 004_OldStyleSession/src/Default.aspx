<%@ Page Language="C#" Inherits="OldStyleSession._Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Old style session</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnAddToSession" runat="server" Text="Add to session" OnClick="btnAddToSession_Click" />
        <asp:Button ID="btnAddDataTable" runat="server" Text="Add DataTable" OnClick="btnAddDataTable_Click" /><br />
        Session id: <asp:TextBox ID="txtSessionId" runat="server" />
        <asp:Button ID="btnWriteSession" runat="server" Text="Write session" OnClick="btnWriteSession_Click" />
    </form>
</body>
</html>
