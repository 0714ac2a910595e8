<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_DeployNote" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<h3>Deployment notification</h3>
<asp:Table id="DeployNoteTable" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="DeployNoteOption" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="Notify">Notify the users</asp:ListItem><asp:ListItem Value="DoNotNotify">Do not notify the users</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<p><asp:Label id="DeployMessageLabel" runat="server">Message:</asp:Label> <asp:TextBox id="DeployMessage" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></p>
<asp:Table id="DeployNotifyUsersTable" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="DeployTimeoutLabel" runat="server">Time out:</asp:Label></asp:TableCell><asp:TableCell><asp:RadioButton id="DeployAgentTimeout" runat="server" GroupName="DeployTimeout" AutoPostBack="true" Text="Use the agent's setting" />
<asp:RadioButton id="DeployCustomTimeout" runat="server" GroupName="DeployTimeout" AutoPostBack="true" Text="After" /> <asp:TextBox id="DeployCustomTimeoutMinutes" runat="server" Columns="4" /> minutes</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell /><asp:TableCell><asp:CheckBox id="DeployAllowSnooze" runat="server" AutoPostBack="true" Text="Allow the users to snooze" /></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Table id="DeploySnoozeTable" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="DeploySnoozeOption" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="AgentSnooze">Use the agent's snooze settings</asp:ListItem><asp:ListItem Value="CustomSnooze">Custom snooze settings</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="DeployCustomSnoozeTable" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="DeploySnoozeDurationLabel" runat="server">Snooze for (minutes):</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="DeployCustomSnoozeDuration" runat="server" Columns="4" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell><asp:Label id="DeploySnoozeLimitLabel" runat="server">Snooze at most (times):</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="DeployCustomSnoozeLimit" runat="server" Columns="4" /></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Label id="DeployValidatorMessage" runat="server" ForeColor="Red" />
<h3>Reboot notification</h3>
<asp:Table id="RebootNoteTable" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="RebootNoteOption" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="Notify">Notify the users</asp:ListItem><asp:ListItem Value="DoNotNotify">Do not notify the users</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<p><asp:Label id="RebootMessageLabel" runat="server">Message:</asp:Label> <asp:TextBox id="RebootMessage" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></p>
<asp:Table id="RebootNotifyUsersTable" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="RebootTimeoutLabel" runat="server">Time out:</asp:Label></asp:TableCell><asp:TableCell><asp:RadioButton id="RebootAgentTimeout" runat="server" GroupName="RebootTimeout" AutoPostBack="true" Text="Use the agent's setting" />
<asp:RadioButton id="RebootCustomTimeout" runat="server" GroupName="RebootTimeout" AutoPostBack="true" Text="After" /> <asp:TextBox id="RebootCustomTimeoutMinutes" runat="server" Columns="4" /> minutes</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell /><asp:TableCell><asp:CheckBox id="RebootAllowSnooze" runat="server" AutoPostBack="true" Text="Allow the users to snooze" /></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Table id="RebootSnoozeTable" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="RebootSnoozeOption" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="AgentSnooze">Use the agent's snooze settings</asp:ListItem><asp:ListItem Value="CustomSnooze">Custom snooze settings</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="RebootCustomSnoozeTable" runat="server">
<asp:TableRow><asp:TableCell><asp:Label id="RebootSnoozeDurationLabel" runat="server">Snooze for (minutes):</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="RebootCustomSnoozeDuration" runat="server" Columns="4" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell><asp:Label id="RebootSnoozeLimitLabel" runat="server">Snooze at most (times):</asp:Label></asp:TableCell><asp:TableCell><asp:TextBox id="RebootCustomSnoozeLimit" runat="server" Columns="4" /></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Label id="RebootValidatorMessage" runat="server" ForeColor="Red" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
