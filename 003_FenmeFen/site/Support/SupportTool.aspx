<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.Support.Barf" %>
<html><head><title>Support</title></head><body></body></html>
