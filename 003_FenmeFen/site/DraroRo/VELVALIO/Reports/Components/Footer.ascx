<%@ Control Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.Components.Footer" %>
<asp:Table id="footerTable1" runat="server" CssClass="FooterTable1" Width="100%">
<asp:TableRow id="footerRow1" runat="server">
<asp:TableCell id="footerCell1" runat="server">
<asp:Button id="butGenerate" runat="server" Text="Generate" />
<asp:LinkButton id="lbutPrint" runat="server" Visible="false" />
<asp:DropDownList id="ddlExport" runat="server" /> <asp:Button id="btnExport" runat="server" Text="Export" />
<asp:Button id="btnClose" runat="server" Text="Close" Visible="false" />
</asp:TableCell>
</asp:TableRow>
</asp:Table>
<asp:Table id="DisplayDateSelect" runat="server" Visible="false">
<asp:TableRow><asp:TableCell>
<asp:RadioButton id="SelPLUSLocal" runat="server" GroupName="PLUSTimeZone" AutoPostBack="true" Text="PLUS local time" Checked="true" />
<asp:RadioButton id="SelPLUSUTC" runat="server" GroupName="PLUSTimeZone" AutoPostBack="true" Text="UTC" />
</asp:TableCell></asp:TableRow>
</asp:Table>
