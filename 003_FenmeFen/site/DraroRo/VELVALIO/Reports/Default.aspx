<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Default" %>
<%@ Register TagPrefix="rpt" TagName="Header" Src="Components/Header.ascx" %>
<%@ Register TagPrefix="rpt" TagName="Footer" Src="Components/Footer.ascx" %>
<html><head><title>Application Reporting</title></head>
<body>
<form id="Form1" method="post" runat="server">
<rpt:Header id="UCHeader" runat="server" />
<asp:DataList id="dlReports" runat="server"><ItemTemplate>
<a href="Config.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "Report_ID") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem, "Title") %></a>
<%# DataBinder.Eval(Container.DataItem, "Description") %>
</ItemTemplate></asp:DataList>
<rpt:Footer id="UCFooter" runat="server" />
</form>
</body></html>
