<%@ Page Language="C#" Inherits="WelriNo.Core.UI.PortalPage" %>
