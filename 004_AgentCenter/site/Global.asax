<%@ Application Inherits="AgentCenter.Global" Language="C#" %>
