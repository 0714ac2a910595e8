<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Behavior" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<h3><asp:Label id="subtitleline" runat="server" /></h3>
<p><asp:Label id="lblDesc" runat="server" /></p>
<asp:DataGrid id="dgBehavior" runat="server" AutoGenerateColumns="false" ShowHeader="false">
<Columns>
<asp:TemplateColumn Visible="false"><ItemTemplate><%# isValid((string)DataBinder.Eval(Container.DataItem, "FlagName")) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate>
<asp:CheckBox id="FlagCheckbox" runat="server" AutoPostBack="true" OnCheckedChanged="CheckboxPressed" Text='<%# GetFlagName((string)DataBinder.Eval(Container.DataItem, "FlagName")) %>' Checked='<%# GetChecked() %>' Enabled='<%# GetCustomText() %>' />
<%# GetCustomNotes((string)DataBinder.Eval(Container.DataItem, "FlagName")) %></ItemTemplate></asp:TemplateColumn>
</Columns></asp:DataGrid>
<p><asp:Label id="lblNotes" runat="server" /></p>
<asp:TextBox id="CustomFlags" runat="server" ReadOnly="true" style="display:none" />
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="PackageID" runat="server" />
<asp:Label id="SelectedFlags" runat="server" /><asp:Label id="DisplayedFlags" runat="server" /><asp:Label id="CustomFlags1" runat="server" /><asp:Label id="MIBit" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
