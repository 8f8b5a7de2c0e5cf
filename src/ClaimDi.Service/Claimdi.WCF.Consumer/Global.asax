<%@ Application Codebehind="Global.asax.cs" Inherits="Claimdi.WCF.Consumer.Global" Language="C#" %>
