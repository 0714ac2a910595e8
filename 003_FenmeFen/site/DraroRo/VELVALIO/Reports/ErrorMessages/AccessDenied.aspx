<%@ Page Language="c#" AutoEventWireup="false" Inherits="DraroRo.VELVALIO.Reports.ErrorMessages.AccessDenied" %>
<html><head><title>Access Denied</title></head>
<body>You do not have access to this page.</body></html>
