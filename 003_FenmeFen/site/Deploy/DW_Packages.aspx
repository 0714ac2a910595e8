<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Packages" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title>
<script>
function PackageItemCheck() { var e = window.event ? window.event.srcElement : null; if (!e) return; var row = e.parentNode; while (row && row.tagName != "TR") row = row.parentNode; if (row) row.style.backgroundColor = e.checked ? "#A5BFFB" : ""; }
</script></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<table><tr valign="top"><td>
<b>Vendors</b>
<asp:DataList id="dlSummary" runat="server">
<ItemTemplate><asp:LinkButton runat="server" CommandName="VendorClick" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "VendorName") %>' Text='<%# DataBinder.Eval(Container.DataItem, "VendorName") %>' /> (<%# DataBinder.Eval(Container.DataItem, "Selected") %>)</ItemTemplate>
</asp:DataList>
</td><td>
<asp:DataGrid id="dgPackages" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true" AllowSorting="true" OnSortCommand="PackagesSortRows">
<Columns>
<asp:TemplateColumn><HeaderTemplate><asp:CheckBox id="MainPkgCheckbox" runat="server" AutoPostBack="true" OnCheckedChanged="AllPackageSelect" Checked='<%# PackageCheck() %>' /></HeaderTemplate>
<ItemTemplate><asp:CheckBox id="ItemPkgCheckbox" runat="server" OnCheckedChanged="OnCheckedChanged" Checked='<%# DataBinder.Eval(Container.DataItem, "Selected") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="PackageName" HeaderText="Package" SortExpression="PackageName" />
<asp:BoundColumn DataField="PackageDescription" HeaderText="Description" />
<asp:BoundColumn DataField="ReportImpact" HeaderText="Impact" SortExpression="ReportImpact" />
<asp:BoundColumn DataField="CacheStatus" HeaderText="Cache" SortExpression="CacheStatus" />
<asp:TemplateColumn><ItemTemplate><asp:LinkButton runat="server" Text="Analysis" CommandName="AnalysisClick" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "PackageID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="PackageID" Visible="false" />
<asp:BoundColumn DataField="PackageTable_ID" Visible="false" />
</Columns></asp:DataGrid>
<asp:Table id="PaginationTable" runat="server" Visible="false"><asp:TableRow><asp:TableCell>Items per page:
<asp:TextBox id="PaginationCount" runat="server" AutoPostBack="true" Columns="3" /></asp:TableCell></asp:TableRow></asp:Table>
</td></tr></table>
<div style="display:none">
<asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" />
<asp:Label id="SummaryFilter" runat="server" /><asp:Label id="SummarySort" runat="server" />
<asp:Label id="GridFilter" runat="server" /><asp:Label id="GridSort" runat="server" />
<asp:Label id="PackageChangeFlag" runat="server" /><asp:Label id="SelectedVendor" runat="server" /><asp:Label id="StartupPage" runat="server" />
</div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
