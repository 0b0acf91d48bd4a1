<%@ Application Codebehind="Global.asax.cs" Inherits="BRAVATO.API.WebApiApplication" Language="C#" %>
