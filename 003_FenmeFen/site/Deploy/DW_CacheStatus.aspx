<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_CacheStatus" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<p><asp:Label id="lblSubTitle" runat="server" /></p>
<p><asp:Label id="CacheWarning" runat="server" ForeColor="#CC0033" /></p>
<asp:DataGrid id="dgPackages" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true">
<Columns>
<asp:BoundColumn DataField="PackageName" HeaderText="Package" />
<asp:BoundColumn DataField="VendorName" HeaderText="Vendor" />
<asp:BoundColumn DataField="CacheStatus" HeaderText="Cache Status" />
</Columns></asp:DataGrid>
Items per page: <asp:TextBox id="PaginationCount" runat="server" AutoPostBack="true" Columns="3" />
<asp:CheckBox id="RefreshCheck" runat="server" AutoPostBack="true" Text="Refresh this page every 30 seconds" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="StartupPage" runat="server" /><asp:Label id="CacheButtonClicked" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
