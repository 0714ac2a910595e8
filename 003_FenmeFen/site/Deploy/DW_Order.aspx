<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Order" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title><script>function OrderItemCheck(box) { var row = box.parentNode; while (row && row.tagName != "TR") row = row.parentNode; if (row) row.style.backgroundColor = box.checked ? "LightSteelBlue" : ""; }</script></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<asp:ImageButton id="FirstButton" runat="server" ImageUrl="/images/icons/first.gif" AlternateText="First" />
<asp:ImageButton id="UpButton" runat="server" ImageUrl="/images/icons/up.gif" AlternateText="Up" />
<asp:ImageButton id="DownButton" runat="server" ImageUrl="/images/icons/down.gif" AlternateText="Down" />
<asp:ImageButton id="LastButton" runat="server" ImageUrl="/images/icons/last.gif" AlternateText="Last" />
<asp:DataGrid id="dgSPackages" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true">
<Columns>
<asp:TemplateColumn><ItemTemplate><asp:CheckBox id="cbxSelection" runat="server" OnCheckedChanged="SelectChanged" Enabled='<%# IsChainable((int)DataBinder.Eval(Container.DataItem, "PackageTable_ID")) %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Order_Number" HeaderText="Order" />
<asp:BoundColumn DataField="PackageName" HeaderText="Package" />
<asp:BoundColumn DataField="VendorName" HeaderText="Vendor" />
<asp:BoundColumn DataField="WillReboot" HeaderText="Reboot" />
<asp:TemplateColumn HeaderText="Behavior"><ItemTemplate><%# getBehaviorImages((int)DataBinder.Eval(Container.DataItem, "PackageTable_ID")) %>
<asp:LinkButton runat="server" Text="Change" CommandName="Change" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "PackageID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="PackageTable_ID" Visible="false" />
<asp:BoundColumn DataField="PackageTable_ID" Visible="false" />
</Columns></asp:DataGrid>
Items per page: <asp:TextBox id="PaginationCount" runat="server" AutoPostBack="true" Columns="3" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="PackageID" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
