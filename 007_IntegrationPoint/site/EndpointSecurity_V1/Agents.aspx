<%@ Page language="c#" AutoEventWireup="false" Inherits="IntegrationPoint.EndpointSecurity_V1.Agents" %>
