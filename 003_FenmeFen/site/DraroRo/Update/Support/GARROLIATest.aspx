<%@ Page language="c#" AutoEventWireup="false" Inherits="DraroRo.Update.Support.GARROLIATest" %>
<html>
<head><title>GARROLIA Test</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Label id="lblHeader" runat="server">GARROLIA Agent Status Test</asp:Label><br />
<asp:Label id="lblVAS" runat="server">Verify Agent Status</asp:Label><br />
<asp:Label id="lblVASO1" runat="server">Option 1</asp:Label><br />
<asp:Label id="lblVASO1MAC" runat="server">MAC Address:</asp:Label>
<asp:TextBox id="tbVASO1" runat="server" />
<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="tbVASO1" ValidationGroup="VASO1" ErrorMessage="* MAC Address is Required" />
<asp:Button id="subVASO1" runat="server" Text="Submit" ValidationGroup="VASO1" /><br />
<asp:Label id="lblVASO2" runat="server">Option 2</asp:Label><br />
<asp:Label id="lblVASO2MAC" runat="server">MAC Address:</asp:Label>
<asp:TextBox id="tbVASO2" runat="server" />
<asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="tbVASO2" ValidationGroup="VASO2" ErrorMessage="* MAC Address is Required" />
<asp:RadioButton id="rbVASO2system" runat="server" GroupName="VASO2Group" Text="System" Checked="True" />
<asp:RadioButton id="rbVASO2allgroups" runat="server" GroupName="VASO2Group" Text="All Groups" />
<asp:Button id="subVASO2" runat="server" Text="Submit" ValidationGroup="VASO2" /><br />
<asp:Label id="Label1" runat="server">Results</asp:Label><br />
<asp:DataGrid id="dgTest" runat="server" /><br />
<asp:Label id="lblStatus" runat="server" />
</form>
</body>
</html>
