/*
 * Exercises the configured membership, role and security providers through the static Membership,
 * Roles and Security entry points. SignIn installs a bare HttpContext carrying a chosen user.
 * Security reads its current user from that context, and the membership application name follows
 * the request, so each check must run right after the SignIn it depends on. Users and roles get
 * random names, so runs never collide with data stored before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using WelriNo.Schema;
using Xunit;
using Security = WelriNo.Core.Security.Security;

namespace WelriNo.Tests
{
	// The project's membership, role and security providers as web.config configures them, against
	// MariaDB through the SQL Server stand-in.
	public class SecurityTests : PortalTest
	{
		static string NewName(string prefix)
		{
			// Uses eight hex digits of a new GUID, so repeated runs never clash with users or
			// roles stored earlier.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		/// <summary>Makes the request that Security reads its user from.</summary>
		static void SignIn(string userName)
		{
			HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
			// A null name becomes an empty identity, which is the anonymous user in these checks.
			HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(userName ?? ""), new string[0]);
		}

		static SecurityRule Rule(int order, bool? read, bool? write, string[] users, string[] roles)
		{
			SecurityRule rule = new SecurityRule();
			rule.Order = order;
			rule.AllowRead = read;
			rule.AllowWrite = write;
			rule.UserNames = new List<string>(users);
			rule.RoleNames = new List<string>(roles);
			return rule;
		}

		[Fact]
		public void TheHostAccountLivesInTheRootApplication()
		{
			Assert.NotNull(Membership.Provider);
			// Host is unknown to GetUser under Default, yet ValidateUser and ChangePassword accept
			// it there.
			WelriNo.Core.Providers.MembershipProvider.EnsureHostAccount();
			Membership.Provider.ApplicationName = "Default";
			Assert.Null(Membership.Provider.GetUser("Host", false));
			Assert.True(Membership.Provider.ValidateUser("Host", "HOST_ACCOUNT_PASSWORD"));
			// The password is changed and then changed back, so other tests that log in as Host
			// keep working.
			Assert.True(Membership.Provider.ChangePassword("Host", "HOST_ACCOUNT_PASSWORD", "changed password"));
			Assert.True(Membership.Provider.ChangePassword("Host", "changed password", "HOST_ACCOUNT_PASSWORD"));
		}

		[Fact]
		public void PortalUsersAreCreatedValidatedAndChanged()
		{
			string name = NewName("user");
			Membership.Provider.ApplicationName = "Default";
			MembershipCreateStatus status;
			Membership.Provider.CreateUser(name, "password1", name + "@localhost", null, null, true, null, out status);
			Assert.Equal(MembershipCreateStatus.Success, status);
			// The same name is refused in the same application, even with a different password and
			// e-mail.
			Membership.Provider.CreateUser(name, "password2", "other@localhost", null, null, true, null, out status);
			Assert.Equal(MembershipCreateStatus.DuplicateUserName, status);

			Assert.True(Membership.Provider.ValidateUser(name, "password1"));
			Assert.False(Membership.Provider.ValidateUser(name, "password2"));
			Assert.True(Membership.Provider.ChangePassword(name, "password1", "password3"));
			Assert.True(Membership.Provider.ValidateUser(name, "password3"));
			Assert.Equal(name + "@localhost", Membership.Provider.GetUser(name, false).Email);

			// Users are scoped per application, so the Private portal neither finds nor validates
			// the Default portal's user.
			Membership.Provider.ApplicationName = "Private";
			Assert.Null(Membership.Provider.GetUser(name, false));
			Assert.False(Membership.Provider.ValidateUser(name, "password3"));

			// Concurrent requests for two portals: each keeps its own portal's application.
			SignIn(null);
			HttpContext defaultRequest = HttpContext.Current;
			Membership.Provider.ApplicationName = "Default";
			SignIn(null);
			Membership.Provider.ApplicationName = "Private";
			// Restoring the first context brings back Default although Private was assigned last,
			// so the setting follows the request.
			HttpContext.Current = defaultRequest;
			Assert.True(Membership.Provider.ValidateUser(name, "password3"));
		}

		[Fact]
		public void TheAdministratorRoleExistsAndIsNeverDeleted()
		{
			Assert.True(Roles.RoleExists(Security.AdministratorRoleName));
			// DeleteRole returns false for the administrator role and leaves it in place, while an
			// ordinary role below is deleted.
			Assert.False(Roles.Provider.DeleteRole(Security.AdministratorRoleName, false));
			Assert.True(Roles.RoleExists(Security.AdministratorRoleName));

			string role = NewName("role");
			Roles.CreateRole(role);
			Assert.True(Roles.Provider.DeleteRole(role, false));
			Assert.False(Roles.RoleExists(role));
		}

		[Fact]
		public void AdministratorsAreTheHostAndTheRolesMembers()
		{
			string admin = NewName("admin"), editor = NewName("editor"), role = NewName("role");
			Roles.AddUserToRole(admin, Security.AdministratorRoleName);
			Roles.CreateRole(role);
			Roles.AddUserToRole(editor, role);

			SignIn("Host");
			// Host counts as an administrator with no AddUserToRole call, while admin qualifies
			// through the role.
			Assert.True(Security.IsCurrentUserAdministrator);
			SignIn(admin);
			Assert.True(Security.IsCurrentUserAdministrator);
			SignIn(editor);
			Assert.False(Security.IsCurrentUserAdministrator);
			// Being in any one listed role is enough, and an empty list always allows.
			Assert.True(Security.IsUserInRoles(new[] { "nobody", role }));
			Assert.False(Security.IsUserInRoles(new[] { "nobody" }));
			Assert.True(Security.IsUserInRoles(new string[0]));
		}

		[Fact]
		public void TokenRulesDecideInOrderForUsersRolesEveryoneAndAnonymous()
		{
			string role = NewName("role"), member = NewName("member");
			Roles.CreateRole(role);
			Roles.AddUserToRole(member, role);
			SecurityToken token = new SecurityToken(Guid.NewGuid());
			// For each right, the matching rule with the highest Order that sets it decides, and
			// null defers to lower rules. So the member gets write from rule 3 over rule 1's false
			// but read from rule 1, and "blocked" loses read to rule 4.
			token.Rules.Add(Rule(1, true, false, new[] { "*" }, new[] { "none" }));
			token.Rules.Add(Rule(2, false, null, new[] { "?" }, new[] { "none" }));
			token.Rules.Add(Rule(3, null, true, new string[0], new[] { role }));
			token.Rules.Add(Rule(4, false, true, new[] { "blocked" }, new[] { "none" }));
			token.Rules.Add(Rule(5, true, true, new[] { "owner" }, new string[0]));
			// The token is stored through the provider, so Security reads it back by its ID.
			Security.Provider.SetToken(token);
			Guid id = token.TokenID.Value;

			SignIn(null);
			Assert.False(Security.AllowsRead(id));
			Assert.False(Security.AllowsWrite(id));
			SignIn("someone");
			Assert.True(Security.AllowsRead(id));
			Assert.False(Security.AllowsWrite(id));
			SignIn(member);
			Assert.True(Security.AllowsRead(id));
			Assert.True(Security.AllowsWrite(id));
			SignIn("blocked");
			Assert.False(Security.AllowsRead(id));
			Assert.True(Security.AllowsWrite(id));
			SignIn("owner");
			Assert.True(Security.AllowsRead(id));
			Assert.True(Security.AllowsWrite(id));

			// No token at all allows read but not write, and an unknown token ID also allows read.
			Assert.True(Security.AllowsRead((Guid?)null));
			Assert.False(Security.AllowsWrite((Guid?)null));
			Assert.True(Security.AllowsRead(Guid.NewGuid()));
		}

		[Fact]
		public void TheStoredPrivatePortalTokenDeniesAnonymousReaders()
		{
			// This is the stored Private portal token: it refuses anonymous readers but lets any
			// signed-in user read.
			Guid id = new Guid("30000000-0000-0000-0000-000000000001");
			SignIn(null);
			Assert.False(Security.AllowsRead(id));
			SignIn("someone");
			Assert.True(Security.AllowsRead(id));
		}
	}
}
