<%@ Page Language="C#" Inherits="Routing.Home" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Categories</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="DropDownList1" runat="server" DataSourceID="dsNorthwind" DataTextField="CategoryName"
            DataValueField="CategoryID" AppendDataBoundItems="true" AutoPostBack="true"
            OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged">
            <asp:ListItem Text="Choose a category" Value="" />
        </asp:DropDownList>
        <asp:Button ID="btnRouting" runat="server" Text="Routing" OnClick="btnRouting_Click" />
        <asp:Button ID="btnOldStyle" runat="server" Text="Old style" OnClick="btnOldStyle_Click" />
        <asp:SqlDataSource ID="dsNorthwind" runat="server" ConnectionString="data source=.;database=Northwind;integrated security=SSPI"
            SelectCommand="SELECT CategoryID, CategoryName FROM Categories" />
    </form>
</body>
</html>
