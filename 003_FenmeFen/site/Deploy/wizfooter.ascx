<%@ Control Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.WebComponents.WizFooter" %>
<hr />
<asp:Button id="RedoButton" runat="server" Text="Redo" Visible="false" CausesValidation="false" />
<asp:Button id="AgainButton" runat="server" Text="Again" Visible="false" CausesValidation="false" />
<asp:Button id="AgreeButton" runat="server" Text="Agree" Visible="false" CausesValidation="false" />
<asp:Button id="RefreshButton" runat="server" Text="Refresh" Visible="false" CausesValidation="false" />
<asp:Button id="CacheButton" runat="server" Text="Update Cache" Visible="false" CausesValidation="false" />
<asp:Button id="BackButton" runat="server" Text="< Back" CausesValidation="false" />
<asp:Button id="NextButton" runat="server" Text="Next >" />
<asp:Button id="FinishButton" runat="server" Text="Finish" CausesValidation="false" />
<asp:Button id="CloseButton" runat="server" Text="Close" CausesValidation="false" />
