<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Cleanup" %>
<html><head><title>Deployment Wizard</title></head>
<body><p>The deployment wizard is closed.</p><script>window.close();</script></body></html>
