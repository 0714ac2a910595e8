<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.Support.WebForm1" %>
<html><head><title>Support Tool</title></head>
<body>
<form id="Form1" method="post" runat="server">
Agent debug: <asp:Label id="lblDebug" runat="server" /> <asp:LinkButton id="lnkDebug" runat="server" />
| <asp:LinkButton id="RefreshButtonLink" runat="server" Text="Refresh" />
| <asp:LinkButton id="ClearButtonLink" runat="server" Text="Clear Log" /><br />
Total: <asp:TextBox id="tbTotalCount" runat="server" ReadOnly="true" />
<asp:RadioButtonList id="RadioButtonList1" runat="server" AutoPostBack="true" RepeatDirection="Horizontal">
<asp:ListItem Value="Date" Selected="True">By date</asp:ListItem>
<asp:ListItem Value="Agent">By agent</asp:ListItem>
</asp:RadioButtonList>
<asp:DataGrid id="dgAgentLog" runat="server" DataSource="<%# dsAgentLog %>" />
<asp:Literal id="Literal1" runat="server" />
</form>
</body></html>
