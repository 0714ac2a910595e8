<%@ Page Language="c#" AutoEventWireup="false" Inherits="Deployments.DeploymentPage" %>
<html><head><title>Deployments</title></head>
<body>
<form id="Form1" method="post" runat="server">
<span class="TabLink">Deployments</span> | <asp:Literal id="ltlPackagesLabel" runat="server" />
<input type="hidden" id="txtConfigureState" runat="server" />
<input type="button" id="btnConfig" runat="server" onclick="var s=document.getElementById('txtConfigureState'); s.value=(s.value=='0')?'1':'0'; document.getElementById('divConfig').style.display=(s.value=='0')?'none':'block'; this.value=(s.value=='0')?'Configure':'Close Configure';" />
<div id="divConfig" runat="server">
<asp:CheckBoxList id="cblConfig" runat="server" RepeatDirection="Horizontal" />
<asp:Button id="brnConfigUpdate" runat="server" Text="Update" />
</div>
<asp:DataGrid id="dgDeployments" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" PageSize="10">
<Columns>
<asp:TemplateColumn><ItemTemplate>&nbsp;<asp:PlaceHolder runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="TaskID" Visible="false" />
<asp:BoundColumn DataField="Name" HeaderText="Name" SortExpression="Name{0}" />
<asp:BoundColumn DataField="Package" HeaderText="Package" SortExpression="Package{0}" />
<asp:BoundColumn DataField="StartDate" HeaderText="Start Date" SortExpression="StartDate{0}" />
<asp:BoundColumn DataField="Computers" HeaderText="Computers" SortExpression="Computers{0}" />
<asp:BoundColumn DataField="Completed" HeaderText="Completed" SortExpression="Completed{0}" />
</Columns>
</asp:DataGrid>
<asp:Literal id="lit" runat="server" />
</form>
</body></html>
