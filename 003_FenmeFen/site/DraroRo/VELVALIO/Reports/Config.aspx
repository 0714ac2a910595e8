<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Config" %>
<%@ Register TagPrefix="rpt" TagName="Header" Src="Components/Header.ascx" %>
<%@ Register TagPrefix="rpt" TagName="Footer" Src="Components/Footer.ascx" %>
<%@ Register TagPrefix="rpt" TagName="MultiAdvSelect" Src="Components/MultiAdvSelect.ascx" %>
<%@ Register TagPrefix="rpt" TagName="DualDateTime" Src="Components/DateTime.ascx" %>
<html><head><title>Application Reporting</title></head>
<body>
<form id="Form1" method="post" runat="server">
<rpt:Header id="UCHeader" runat="server" />
<asp:DataList id="dlReports" runat="server" Visible="false" />
<table><tr><td valign="top">
<asp:DataList id="dlParamList" runat="server"><ItemTemplate>
<asp:LinkButton runat="server" CommandName="Select"><%# DataBinder.Eval(Container.DataItem, "ParameterName") %></asp:LinkButton>
</ItemTemplate><SelectedItemStyle Font-Bold="true" /></asp:DataList>
</td><td valign="top">
<rpt:MultiAdvSelect id="MultiAdvSelect1" runat="server" Visible="false" />
<rpt:MultiAdvSelect id="MultiAdvSelect2" runat="server" Visible="false" />
<rpt:MultiAdvSelect id="MultiAdvSelect3" runat="server" Visible="false" />
<rpt:MultiAdvSelect id="MultiAdvSelect4" runat="server" Visible="false" />
<rpt:MultiAdvSelect id="MultiAdvSelect5" runat="server" Visible="false" />
<rpt:DualDateTime id="DualDateTime1" runat="server" Visible="false" />
</td></tr></table>
<asp:Label id="lblParamID" runat="server" style="display:none" />
<asp:Label id="lblCID" runat="server" />
<asp:Label id="lblTotalSelected" runat="server" />
<rpt:Footer id="UCFooter" runat="server" />
</form>
</body></html>
