<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Groups.GroupMgMt" %>
<html><head><title>Advanced Group Management</title>
<script type="text/javascript">
function ValidateDesc() { var name = document.getElementById('tbGroupName'); if (name && name.value == '') { alert('Please enter a group name.'); return false; } return true; }
function ShowStatus() { document.getElementById('divStatus').style.display = 'block'; }
function CloseWin() { self.close(); }
</script></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:RadioButtonList id="rblActionType" runat="server" AutoPostBack="true">
<asp:ListItem Value="0">Create a new group</asp:ListItem>
<asp:ListItem Value="1">Edit an existing custom group</asp:ListItem>
</asp:RadioButtonList>
Group name: <asp:TextBox id="tbGroupName" runat="server" /><asp:DropDownList id="ddlGroupName" runat="server" AutoPostBack="true" /><br />
Description: <asp:TextBox id="tbGroupDesc" runat="server" /><br />
Add the members of: <asp:DropDownList id="ddlGroupList1" runat="server" AutoPostBack="true" /><br />
Computers: <asp:TextBox id="tbCompList" runat="server" TextMode="MultiLine" Rows="6" /><br />
<asp:CheckBox id="cbBaseline" runat="server" AutoPostBack="true" Text="Baseline" /> <asp:DropDownList id="ddlBaseline" runat="server" /><br />
<asp:Label id="lblClientID" runat="server" />
<asp:Button id="butSave" runat="server" Text="Save" /> <asp:Button id="butCan" runat="server" Text="Cancel" />
<div id="divStatus"><asp:DataGrid id="dgStatus" runat="server" /></div>
</form>
</body></html>
