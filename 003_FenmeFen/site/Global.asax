<%@ Application Inherits="FenmeFen.Global" %>
