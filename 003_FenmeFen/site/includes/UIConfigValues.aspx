<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.includes.UIConfigValues" %>
