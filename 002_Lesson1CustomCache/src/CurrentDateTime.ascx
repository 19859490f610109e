<%@ Control Language="C#" Inherits="Lesson1_CustomCache.CurrentDateTime" %>
<%@ OutputCache Duration="30" VaryByParam="none" ProviderName="DiscCacheProvider" %>
User control: <asp:Label ID="Label1" runat="server" />
