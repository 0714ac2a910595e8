<%@ WebService Language="c#" Class="IntegrationPoint.Scanner_V1" %>
