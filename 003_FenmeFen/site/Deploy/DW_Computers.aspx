<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Computers" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title>
<script>
function SelectAll(target, on) { var f = document.forms[0]; f.EventTarget.value = target; f.EventArgument.value = on ? "true" : "false"; f.submit(); }
function ItemCheck(box) { var row = box.parentNode; while (row && row.tagName != "TR") row = row.parentNode; if (row) row.style.backgroundColor = box.checked ? "#A5BFFB" : ""; }
function ComputerItemCheck(box) { ItemCheck(box); }
function GroupItemCheck(box) { ItemCheck(box); }
</script></head>
<body><form runat="server">
<input type="hidden" name="EventTarget" value="" /><input type="hidden" name="EventArgument" value="" />
<wiz:Header id="WizHeader1" runat="server" />
<table><tr valign="top"><td>
<b>Computers</b>
<asp:DataList id="dlComputerSummary" runat="server">
<ItemTemplate><asp:LinkButton runat="server" CommandName="DisplayClick" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "Sort") %>' Text='<%# DataBinder.Eval(Container.DataItem, "Name") %>' /> (<%# DataBinder.Eval(Container.DataItem, "Selected") %>)</ItemTemplate>
</asp:DataList>
<b>Groups</b>
<asp:DataList id="dlGroupSummary" runat="server">
<ItemTemplate><asp:LinkButton runat="server" CommandName="DisplayClick" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "Sort") %>' Text='<%# DataBinder.Eval(Container.DataItem, "Name") %>' /> (<%# DataBinder.Eval(Container.DataItem, "Selected") %>)</ItemTemplate>
</asp:DataList>
</td><td>
<asp:Label id="TypeLabel" runat="server" />
<asp:DataGrid id="dgComputers" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true" Visible="false">
<Columns>
<asp:TemplateColumn><HeaderTemplate><input type="checkbox" onclick="SelectAll('MainCompCheckbox', this.checked)" <%# GroupCheck() %> /></HeaderTemplate>
<ItemTemplate><asp:CheckBox id="ItemCompCheckbox" runat="server" Checked='<%# DataBinder.Eval(Container.DataItem, "Selected") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AgentName" HeaderText="Computer" />
<asp:BoundColumn DataField="OperatingSystem_Name" HeaderText="Operating System" />
<asp:BoundColumn DataField="Status" HeaderText="Status" />
<asp:BoundColumn DataField="ServicePack" HeaderText="Service Pack" />
<asp:BoundColumn DataField="OperatingSystem_ShortName" HeaderText="Platform" />
<asp:BoundColumn DataField="AgentID" Visible="false" />
<asp:BoundColumn DataField="ComputerTable_ID" Visible="false" />
</Columns></asp:DataGrid>
<asp:DataGrid id="dgGroups" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true" Visible="false">
<Columns>
<asp:TemplateColumn><HeaderTemplate><input type="checkbox" onclick="SelectAll('MainGroupCheckBox', this.checked)" <%# GroupCheck() %> /></HeaderTemplate>
<ItemTemplate><asp:CheckBox id="ItemGroupCheckbox" runat="server" Checked='<%# DataBinder.Eval(Container.DataItem, "Selected") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="GroupType" />
<asp:BoundColumn DataField="GroupName" HeaderText="Group" />
<asp:BoundColumn DataField="Description" HeaderText="Description" />
<asp:BoundColumn DataField="GroupID" Visible="false" />
<asp:BoundColumn DataField="GroupTable_ID" Visible="false" />
</Columns></asp:DataGrid>
<asp:Table id="PaginationTable" runat="server" Visible="false"><asp:TableRow><asp:TableCell>Items per page:
<asp:TextBox id="PaginationCount" runat="server" AutoPostBack="true" Columns="3" /></asp:TableCell></asp:TableRow></asp:Table>
</td></tr></table>
<asp:CheckBox id="MainCompCheckbox" runat="server" Visible="false" />
<div style="display:none">
<asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" />
<asp:Label id="SummaryFilter" runat="server" /><asp:Label id="SummarySort" runat="server" />
<asp:Label id="GridFilter" runat="server" /><asp:Label id="GridSort" runat="server" />
<asp:Label id="GroupChangeFlag" runat="server" /><asp:Label id="CompChangeFlag" runat="server" />
<asp:Label id="SelectedValue" runat="server" /><asp:Label id="ContactID" runat="server" /><asp:Label id="LastGroupClicked" runat="server" />
</div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
