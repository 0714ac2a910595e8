<%@ WebService Language="c#" Codebehind="agents.asmx.cs" Class="DraroRo.Update.Services.GARROLIA.Agents" %>
