<%@ Page Language="C#" Inherits="Lesson1_CustomCache.Default" %>
<%@ OutputCache Duration="5" VaryByParam="none" %>
<%@ Register Src="~/CurrentDateTime.ascx" TagName="CurrentDateTime" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Custom output cache</title>
</head>
<body>
    <form id="form1" runat="server">
        Page: <asp:Label ID="Label1" runat="server" /><br />
        <uc:CurrentDateTime ID="CurrentDateTime1" runat="server" /><br />
        <uc:CurrentDateTime ID="CurrentDateTime2" runat="server" />
    </form>
</body>
</html>
