<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.Welcome.PLUSStatusPage" %>
<html><head><title>PLUS Status</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Discovery and Analysis</h3><asp:DataGrid id="dgDau" runat="server" />
<h3>License</h3><asp:DataGrid id="dgLicense" runat="server" />
<h3>Package Requests</h3><asp:DataGrid id="dgPackage" runat="server" />
<h3>Deployments</h3><asp:DataGrid id="dgDeployment" runat="server" />
<asp:Button id="bnRefresh" runat="server" Text="Refresh" />
</form>
</body></html>
