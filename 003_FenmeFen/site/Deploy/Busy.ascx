<%@ Control Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.WebComponents.Busy" %>
