<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Intro" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Intro" Src="wizintro.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="header1" runat="server" />
<wiz:Intro id="intro1" runat="server" />
<asp:Label id="DeployID" runat="server" style="display:none" />
<asp:Label id="HelpLocation" runat="server" style="display:none" />
<wiz:Footer id="footer1" runat="server" />
</form></body></html>
