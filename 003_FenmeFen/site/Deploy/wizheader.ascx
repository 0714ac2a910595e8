<%@ Control Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.WebComponents.WizHeaders" %>
<h2><asp:Label id="LPrefix" runat="server" /><asp:Label id="TitleEntry" runat="server" /></h2>
