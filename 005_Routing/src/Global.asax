<%@ Application Language="C#" Inherits="Routing.Global" %>
