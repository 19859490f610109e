<%@ Page Language="C#" Inherits="Routing.Products" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Products</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" DataSourceID="dsNorthwind" />
        <asp:SqlDataSource ID="dsNorthwind" runat="server" ConnectionString="data source=.;database=Northwind;integrated security=SSPI"
            CancelSelectOnNullParameter="false" SelectCommand="SELECT p.ProductID, p.ProductName, p.UnitPrice FROM Products p
                JOIN Categories c ON c.CategoryID = p.CategoryID WHERE c.CategoryID = @categoryId OR c.CategoryName = @categoryName">
            <SelectParameters>
                <asp:RouteParameter Name="categoryId" RouteKey="categoryId" />
                <asp:RouteParameter Name="categoryName" RouteKey="categoryName" />
            </SelectParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
