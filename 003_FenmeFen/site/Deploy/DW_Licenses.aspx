<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Licenses" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<asp:Label id="NoLicensesMesg" runat="server" Visible="false">The selected packages have no licence agreements.</asp:Label>
<asp:Repeater id="LicenseGrid" runat="server">
<ItemTemplate><p><a href='<%# DataBinder.Eval(Container.DataItem, "LicenseURL") %>' target="_blank"><%# DataBinder.Eval(Container.DataItem, "PackageName") %></a>
<asp:RadioButtonList id="rblLicense" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="ACCEPT">I accept</asp:ListItem><asp:ListItem Value="DECLINE">I do not accept</asp:ListItem></asp:RadioButtonList></p></ItemTemplate>
</asp:Repeater>
<%= GetIFrameText(0) %>
<asp:RadioButtonList id="rdlDisclaimer" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="ACCEPT">I accept the disclaimer</asp:ListItem><asp:ListItem Value="DECLINE">I do not accept</asp:ListItem></asp:RadioButtonList>
<%= GetIFrameText(1) %>
<asp:RadioButtonList id="rdlEULA" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="ACCEPT">I accept the licence agreement</asp:ListItem><asp:ListItem Value="DECLINE">I do not accept</asp:ListItem></asp:RadioButtonList>
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /></div>
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
