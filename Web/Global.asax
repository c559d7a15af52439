<%@ Application Language="C#" %>
<script runat="server">
	void Application_Start(object sender, EventArgs e)
	{
		// Reading the provider initialises it, and with it the root provider that holds the host account.
		if (Membership.Provider != null)
			WelriNo.Core.Providers.MembershipProvider.EnsureHostAccount();
	}
</script>
