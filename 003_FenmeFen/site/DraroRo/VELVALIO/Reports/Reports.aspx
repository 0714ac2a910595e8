<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Reports" %>
<%@ Register TagPrefix="rpt" TagName="Header" Src="Components/Header.ascx" %>
<%@ Register TagPrefix="rpt" TagName="Footer" Src="Components/Footer.ascx" %>
<html><head><title>Application Reporting</title>
<script type="text/javascript">
function SwapPrintDiv() { document.getElementById('divGrid').className = 'Printable'; }
function SwapFooterDiv() { document.getElementById('divFooter').className = 'Printable'; }
</script></head>
<body>
<form id="Form1" method="post" runat="server">
<rpt:Header id="UCHeader" runat="server" />
<div id="divGrid"><asp:DataGrid id="dgReports" runat="server" AllowSorting="true" /></div>
<asp:Label id="lblCID" runat="server" />
<asp:Label id="SortColumn" runat="server" style="display:none" />
<asp:Label id="SortOrder" runat="server" style="display:none" />
<asp:Label id="lblReportDate" runat="server" style="display:none" />
<div id="divFooter"><rpt:Footer id="UCFooter" runat="server" /></div>
</form>
</body></html>
