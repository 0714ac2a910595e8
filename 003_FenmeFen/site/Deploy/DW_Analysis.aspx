<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Analysis" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<p><asp:Label id="lblSubTitle" runat="server" /></p>
<asp:DataGrid id="dgReportResults" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true">
<Columns>
<asp:BoundColumn DataField="AgentName" HeaderText="Computer" />
<asp:BoundColumn DataField="Platform_Info" HeaderText="Platform" />
<asp:BoundColumn DataField="ServicePack" HeaderText="Service Pack" />
<asp:BoundColumn DataField="Status" HeaderText="Status" />
<asp:BoundColumn DataField="Status" HeaderText="Analysis" />
</Columns></asp:DataGrid>
Items per page: <asp:TextBox id="PaginationCount" runat="server" AutoPostBack="true" Columns="3" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="StartupPage" runat="server" /><asp:Label id="LinkPage" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
