<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Summary" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title><script>function OpenWin(url) { window.open(url, "_blank"); }</script></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<p><asp:Label id="Create" runat="server" /></p>
<p>Deployment name: <asp:Label id="DeploymentName" runat="server" /></p>
<table>
<tr><td>Schedule:</td><td><asp:Label id="ScheduleInfo" runat="server" /></td></tr>
<tr><td>Manner:</td><td><asp:Label id="MannerInfo" runat="server" /></td></tr>
<tr><td>Deployment notification:</td><td><asp:Label id="DeployNoteInfo" runat="server" /></td></tr>
<tr><td>Reboot notification:</td><td><asp:Label id="RebootNoteInfo" runat="server" /></td></tr>
<tr><td>Packages:</td><td><asp:Label id="PackageTotal" runat="server" /></td></tr>
<tr><td>Computers:</td><td><asp:Label id="ComputersTotal" runat="server" /></td></tr>
<tr><td>Notes:</td><td><asp:Label id="lblNotes" runat="server" /></td></tr>
</table>
<asp:DataGrid id="SummaryGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true">
<Columns>
<asp:BoundColumn DataField="Order_Number" HeaderText="Order" />
<asp:TemplateColumn HeaderText="Package"><ItemTemplate>
<asp:LinkButton id="PackageLink" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "PackageName") %>' />
<asp:Label id="PackageText" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "PackageName") %>' />
</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Behavior"><ItemTemplate><%# getBehaviorImages((int)DataBinder.Eval(Container.DataItem, "PackageTable_ID")) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="WillReboot" HeaderText="Reboot" />
<asp:BoundColumn DataField="TotalSelected" HeaderText="Selected" />
<asp:BoundColumn DataField="TotalAssigned" HeaderText="Assigned" />
<asp:BoundColumn DataField="TaskID" HeaderText="Task" />
</Columns></asp:DataGrid>
Items per page: <asp:TextBox id="PaginationCount" runat="server" AutoPostBack="true" Columns="3" />
<asp:LinkButton id="AnalysisButton" runat="server" Visible="false" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="StartupPage" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
