<%@ Control Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.WebComponents.WizIntro" %>
<p>This wizard creates deployments: choose the computers and groups, the packages, the options, the schedule and the order, then confirm.</p>
<asp:CheckBox id="skipIntro" runat="server" Text="Do not show this introduction again" />
