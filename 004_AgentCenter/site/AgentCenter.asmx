<%@ WebService Language="C#" Class="AgentCenter.Service" %>
