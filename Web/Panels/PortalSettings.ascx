<%@ Control Language="C#" %>
<%-- The demo data's portal-scoped action panel, stored as a user control path: the current portal's settings. --%>
<p>Portal <%= WelriNo.Core._WelriNo.CurrentPortal.Name %>: <%= HttpUtility.HtmlEncode(WelriNo.Core._WelriNo.CurrentPortal.Title) %></p>
