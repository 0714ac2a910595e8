<%@ Control Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Components.MultiAdvSelect" %>
<script type="text/javascript">
function SelectPostBack(name) {
	var list = document.getElementsByName(name), ids = '';
	for (var i = 0; i < list.length; i++) if (list[i].checked) ids += list[i].value + ',';
	document.getElementById('SelectList').value = ids;
}
</script>
<input type="hidden" id="SelectList" name="SelectList" />
<asp:Table id="tblSearch" runat="server"><asp:TableRow><asp:TableCell>
<asp:Label id="lblTitle" runat="server" /> <asp:TextBox id="txtSearch" runat="server" /> <asp:Button id="butSearch" runat="server" />
</asp:TableCell></asp:TableRow></asp:Table>
<table><tr>
<td><asp:Label id="lblAvailableTitle" runat="server" /><br />
<div class="diAvailable"><asp:Repeater id="repAvailable" runat="server"><ItemTemplate>
<input type="checkbox" name="availableSelect" value="<%# DataBinder.Eval(Container.DataItem, "ID") %>" /><%# DataBinder.Eval(Container.DataItem, "Name") %><br />
</ItemTemplate></asp:Repeater></div>
<asp:Label id="lblTotalAvailable" runat="server" /></td>
<td><asp:ImageButton id="iButSelectAll" runat="server" ImageUrl="/images/icons/last.gif" AlternateText="Select all" /><br />
<asp:ImageButton id="iButSelect" runat="server" ImageUrl="/images/icons/down.gif" AlternateText="Select" /><br />
<asp:ImageButton id="iButRemove" runat="server" ImageUrl="/images/icons/up.gif" AlternateText="Remove" /><br />
<asp:ImageButton id="iButRemoveAll" runat="server" ImageUrl="/images/icons/first.gif" AlternateText="Remove all" /></td>
<td><asp:Label id="lblSelectedTitle" runat="server" /><br />
<div class="diAvailable"><asp:Repeater id="repSelected" runat="server"><ItemTemplate>
<input type="checkbox" name="selectedSelect" value="<%# DataBinder.Eval(Container.DataItem, "ID") %>" /><%# DataBinder.Eval(Container.DataItem, "Name") %><br />
</ItemTemplate></asp:Repeater></div>
<asp:Label id="lblTotalText" runat="server" Text="Total Selected:" /> <asp:Label id="lblTotalSelected" runat="server" /></td>
</tr></table>
<asp:DataGrid id="dgSelected" runat="server" Visible="false" />
<asp:DataList id="dlAvailable" runat="server" Visible="false" />
