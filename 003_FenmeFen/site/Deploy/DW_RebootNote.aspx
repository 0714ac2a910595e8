<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_RebootNote" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<h3>Reboot notification</h3>
<asp:Table id="RebootNoteTable" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="RebootNoteOption" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="Notify">Notify the users</asp:ListItem><asp:ListItem Value="DoNotNotify">Do not notify the users</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="NotifyUsersTable" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="MessageLabel" runat="server">Message:</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="Message" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell><asp:Label id="TimeoutLabel" runat="server">Time out:</asp:Label></asp:TableCell><asp:TableCell><asp:RadioButton id="AgentTimeout" runat="server" GroupName="Timeout" AutoPostBack="true" Text="Use the agent's setting" />
<asp:RadioButton id="CustomTimeout" runat="server" GroupName="Timeout" AutoPostBack="true" Text="After" /> <asp:TextBox id="CustomTimeoutMinutes" runat="server" Columns="4" /> minutes</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell /><asp:TableCell><asp:CheckBox id="AllowSnooze" runat="server" AutoPostBack="true" Text="Allow the users to snooze" /></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Table id="SnoozeTable" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="SnoozeOption" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="AgentSnooze">Use the agent's snooze settings</asp:ListItem><asp:ListItem Value="CustomSnooze">Custom snooze settings</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="CustomSnoozeTable" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="SnoozeDurationLabel" runat="server">Snooze for (minutes):</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="CustomSnoozeDuration" runat="server" Columns="4" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell><asp:Label id="SnoozeLimitLabel" runat="server">Snooze at most (times):</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="CustomSnoozeLimit" runat="server" Columns="4" /></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Label id="ValidatorMessage" runat="server" ForeColor="Red" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
