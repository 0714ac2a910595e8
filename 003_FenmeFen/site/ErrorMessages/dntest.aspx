<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.ErrorMessages.dntest" %>
<html><head><title>.NET Test</title></head>
<body>
<asp:Label id="Label2" runat="server">.NET test:</asp:Label> <asp:Label id="lblResults" runat="server" />
</body></html>
