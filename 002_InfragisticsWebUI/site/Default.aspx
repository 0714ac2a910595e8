<%@ Page Language="C#" AutoEventWireup="false" %>
<%@ Register TagPrefix="igsch" Namespace="Infragistics.WebUI.WebSchedule" Assembly="Infragistics.WebUI" %>
<html>
<head><title>WebCalendar</title></head>
<body>
<form id="Form1" runat="server">
<igsch:WebCalendar id="WebCalendar1" runat="server"></igsch:WebCalendar>
</form>
</body>
</html>
