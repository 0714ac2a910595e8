<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Options" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<asp:Table id="TableOptions" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="lblDeployName" runat="server">Deployment name:</asp:Label></asp:TableCell>
<asp:TableCell><asp:TextBox id="txtDeployName" runat="server" Columns="60" /> <asp:Label id="DeployNameError" runat="server" ForeColor="Red" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>Schedule:</asp:TableCell>
<asp:TableCell>Local time <asp:Label id="lblLocalTime" runat="server" />, UTC <asp:Label id="lblUTCTime" runat="server" /> <asp:Button id="btnChange" runat="server" Text="Change..." /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>Start time basis:</asp:TableCell>
<asp:TableCell><asp:RadioButtonList id="StartTime" runat="server"><asp:ListItem Value="AgentUTC">UTC time on the agent</asp:ListItem><asp:ListItem Value="AgentLocal">Local time on the agent</asp:ListItem><asp:ListItem Value="PLUSLocal">Local time on the server</asp:ListItem><asp:ListItem Value="PLUSUTC">UTC time on the server</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell><asp:Label id="lblManner" runat="server">Manner:</asp:Label></asp:TableCell>
<asp:TableCell><asp:RadioButton id="Sequential" runat="server" GroupName="Manner" AutoPostBack="true" /></asp:TableCell>
<asp:TableCell id="SequentialCellText" runat="server">Sequential, at most <asp:TextBox id="txtDeployTo" runat="server" Columns="4" /> computers at a time <asp:Label id="MannerError" runat="server" ForeColor="Red" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell /><asp:TableCell><asp:RadioButton id="Parallel" runat="server" GroupName="Manner" AutoPostBack="true" /></asp:TableCell>
<asp:TableCell id="ParallelCellText" runat="server">Parallel</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell /><asp:TableCell><asp:CheckBox id="SuspendOnFailureCheckbox" runat="server" AutoPostBack="true" /></asp:TableCell>
<asp:TableCell><asp:Label id="SuspendOnFailureLabel" runat="server">Suspend the deployment on a failure</asp:Label></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell /><asp:TableCell><asp:CheckBox id="PatchThePatchedCheckbox" runat="server" /></asp:TableCell>
<asp:TableCell><asp:Label id="PatchThePatchedLabel" runat="server">Deploy again to computers already patched</asp:Label></asp:TableCell></asp:TableRow>
</asp:Table>
<p><asp:Label id="lblNotes" runat="server">Notes:</asp:Label> <asp:TextBox id="txtNotes" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /> <asp:Label id="NotesError" runat="server" ForeColor="Red" /></p>
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="SavedDeployTo" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
