<%@ Control Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Components.DualDateTime" %>
<script type="text/javascript">
function CheckHours(el) { var h = parseInt(el.value, 10); if (isNaN(h) || h < 0 || h > 23) el.value = ''; }
</script>
<asp:Label id="lblCID" runat="server" />
<table><tr>
<td><asp:Label id="lblStart" runat="server" /><br /><asp:Calendar id="StartCalendar" runat="server" /><br />
<asp:TextBox id="tbHourStart" runat="server" Columns="2" AutoPostBack="true" />:<asp:TextBox id="tbMinStart" runat="server" Columns="2" AutoPostBack="true" />
<asp:DropDownList id="dlDesignationStart" runat="server" AutoPostBack="true" /></td>
<td><asp:Label id="lblEnd" runat="server" /><br /><asp:Calendar id="EndCalendar" runat="server" /><br />
<asp:TextBox id="tbHourEnd" runat="server" Columns="2" AutoPostBack="true" />:<asp:TextBox id="tbMinEnd" runat="server" Columns="2" AutoPostBack="true" />
<asp:DropDownList id="dlDesignationEnd" runat="server" AutoPostBack="true" /></td>
</tr></table>
<asp:RadioButtonList id="PLUSTime" runat="server" AutoPostBack="true" RepeatDirection="Horizontal">
<asp:ListItem Value="Local">PLUS local time</asp:ListItem>
<asp:ListItem Value="UTC">UTC</asp:ListItem>
</asp:RadioButtonList>
<asp:RadioButtonList id="Radio1224" runat="server" AutoPostBack="true" RepeatDirection="Horizontal">
<asp:ListItem Value="12">12 hour</asp:ListItem>
<asp:ListItem Value="24">24 hour</asp:ListItem>
</asp:RadioButtonList>
