<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Includes.SizeTable" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="~/Deploy/wizfooter.ascx" %>
<html><head><title>Size Table</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:CheckBox id="chkAutoSize" runat="server" Text="Auto size" />
<asp:DataGrid id="dgInfo" runat="server" />
<asp:Label id="lblRequestLocation" runat="server" style="display:none" />
<wiz:Footer id="WizFooter1" runat="server" />
</form>
</body></html>
