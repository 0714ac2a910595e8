<%@ Control Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Components.Header" %>
<table width="100%"><tr>
<td><asp:Image id="imgTitle" runat="server" /></td>
<td><asp:Label id="lblSubTitle" runat="server" /><br /><asp:Label id="lblDateTime" runat="server" Visible="false" /></td>
<td><asp:Label id="lblHelp" runat="server" style="display:none" /></td>
</tr></table>
