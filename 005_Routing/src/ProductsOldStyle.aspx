<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Products</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" DataSourceID="dsNorthwind" />
        <asp:SqlDataSource ID="dsNorthwind" runat="server" ConnectionString="data source=.;database=Northwind;integrated security=SSPI"
            SelectCommand="SELECT ProductID, ProductName, UnitPrice FROM Products WHERE CategoryID = @categoryId">
            <SelectParameters>
                <asp:QueryStringParameter Name="categoryId" QueryStringField="CategoryId" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
