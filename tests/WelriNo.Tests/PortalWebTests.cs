/*
 * Sends browser-style HTTP requests to the running portal and checks status codes, content types,
 * titles and markup for anonymous visitors, the host and signed-in users. Every test starts with a
 * new Browser and reads the demo portals' stored pages and resources.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Security;
using Xunit;

namespace WelriNo.Tests
{
	// HTTP requests against the portal the README's start command serves, as a browser sends them.
	public class PortalWebTests : PortalTest
	{
		const string HostPassword = "HOST_ACCOUNT_PASSWORD";

		static void AssertTitle(string title, string html)
		{
			// The title is escaped, and whitespace is allowed on either side so the element's
			// content may span lines.
			Assert.Matches(new Regex("<title>\\s*" + Regex.Escape(title) + "\\s*</title>"), html);
		}

		[Fact]
		public void RootPageShowsTheDefaultPortalThroughItsSkin()
		{
			Browser browser = new Browser();
			string html = browser.Get("/");
			Assert.Equal(HttpStatusCode.OK, browser.Status);
			AssertTitle("WelriNo Demo - Home", html);
			Assert.Contains("href=\"FileResource.res?resID={10000000-0000-0000-0000-000000000002}\"", html);
			Assert.Contains("href=\"FileResource.res?resID={10000000-0000-0000-0000-000000000003}\"", html);
			Assert.Contains("<img src=\"FileResource.res?resID={10000000-0000-0000-0000-000000000001}\"", html);
			foreach (string zone in new[] { "Page1_LeftZone", "Page1_CenterZone", "Page1_RightZone" })
				Assert.Contains(zone, html);
			Assert.Contains(">About</a>", html);
			Assert.Contains(">Register</a>", html);
			// The anonymous menu omits the Hidden and Members entries and shows no ctl links or
			// catalog action.
			Assert.DoesNotContain(">Hidden</a>", html);
			Assert.DoesNotContain(">Members</a>", html);
			Assert.Contains("LoginModule", html);
			Assert.DoesNotContain("?ctl=", html);
			Assert.DoesNotContain("Add modules", html);
		}

		[Fact]
		public void FriendlyUrlShowsThePageWithItsOwnSkinAndPostsBackToItself()
		{
			Browser browser = new Browser();
			string html = browser.Get("/Portals/Default/3/Default.aspx");
			AssertTitle("WelriNo Demo - Alternative", html);
			Assert.Contains("class=\"alt-center\"", html);
			Assert.Contains("FileResource.res?resID={10000000-0000-0000-0000-000000000004}", html);
			// The form has no action attribute, so a postback returns to the friendly URL shown,
			// as the About page post below checks.
			Assert.DoesNotMatch("<form[^>]* action=", html);

			// A resource requested under a page's friendly path is still served, here with the CSS
			// content type.
			browser.Get("/Portals/Default/3/FileResource.res?resID={10000000-0000-0000-0000-000000000004}");
			Assert.Equal("text/css", browser.ContentType);

			browser.Get("/Portals/Default/2/Default.aspx");
			html = browser.Post();
			Assert.EndsWith("/Portals/Default/2/Default.aspx", browser.Url);
			AssertTitle("WelriNo Demo - About", html);
		}

		[Fact]
		public void StoredFileIsServedWithItsMimeType()
		{
			Browser browser = new Browser();
			browser.Get("/FileResource.res?resID={10000000-0000-0000-0000-000000000001}");
			Assert.Equal("image/png", browser.ContentType);
			// The body must start with the first four bytes of the PNG signature.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new ArraySegment<byte>(browser.Bytes, 0, 4));
		}

		[Fact]
		public void HostLogsInAndSeesTheActionList()
		{
			Browser browser = new Browser();
			browser.LogIn("Host", HostPassword);
			string html = browser.Get("/");
			Assert.DoesNotContain("LoginModule", html);
			Assert.Contains(">Host</span>", html);
			// The portal settings link puts that panel's GUID into ctl, and only Host sees it
			// here.
			Assert.Contains("?ctl={40000000-0000-0000-0000-000000000001}\">Portal settings</a>", html);
			Assert.Contains(">Add modules</a>", html);
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			Browser browser = new Browser();
			string html = browser.LogIn("Host", "wrong password");
			Assert.Contains("LoginModule", html);
			Assert.DoesNotContain(">Host</span>", html);
		}

		[Fact]
		public void APrivatePortalAnswersForbiddenToAnonymousVisitorsOnly()
		{
			Browser browser = new Browser();
			browser.Get("/Portals/Private/7/Default.aspx");
			// The private portal answers 403 itself to anonymous requests.
			Assert.Equal(HttpStatusCode.Forbidden, browser.Status);

			browser.LogIn("Host", HostPassword);
			// After logging in, the same browser gets the page with its title.
			AssertTitle("WelriNo Private - Private home", browser.Get("/Portals/Private/7/Default.aspx"));
		}

		[Fact]
		public void PagesHiddenWhenLoggedInLeaveTheMenuOfASignedInUser()
		{
			string name = "menu" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// The provider must point at the Default portal's application, or the user would
			// belong to another portal.
			Membership.Provider.ApplicationName = "Default";
			MembershipCreateStatus status;
			Membership.Provider.CreateUser(name, "password1", name + "@localhost", null, null, true, null, out status);
			Assert.Equal(MembershipCreateStatus.Success, status);

			Browser browser = new Browser();
			browser.LogIn(name, "password1");
			string html = browser.Get("/");
			Assert.Contains(">" + name + "</span>", html);
			Assert.Contains(">About</a>", html);
			// Register disappears once a user signs in while About stays, and ordinary users get
			// no ctl action links.
			Assert.DoesNotContain(">Register</a>", html);
			Assert.DoesNotContain("?ctl=", html);
		}

		[Fact]
		public void ExamplePageControlsAnswerPostbacksAndCallbacks()
		{
			Browser browser = new Browser();
			browser.Get("/Examples.aspx");
			// Posts back to the alphabet control with argument "C", which the letter label then
			// shows.
			string html = browser.PostBack("alphabet", "C");
			Assert.Contains("<span id=\"letter\">C</span>", html);
			Assert.Contains("<span id=\"alphabet\">", html);
			// The first list keeps its two items across postbacks.
			Assert.Equal(2, Regex.Matches(Regex.Match(browser.PostBack("alphabet", "D"), "expandoList0.*?</select>", RegexOptions.Singleline).Value, "<option").Count);
			Assert.Contains("FileResource.res?resID={10000000-0000-0000-0000-000000000005}",
				browser.Post("__CALLBACKID", "images", "__CALLBACKPARAM", "10000000-0000-0000-0000-000000000005"));
			Assert.Contains("function ReceiveServerData(rvalue, context)", browser.Get("/Examples.aspx"));
			// Each lists callback returns the markup of the next list, so index 0 yields list 1.
			Assert.Contains("lists_expandoList1", browser.Callback("lists", "0"));
			// The page's control state still counts one list when the second one's change calls back.
			Assert.Contains("lists_expandoList2", browser.Callback("lists", "1"));
			Assert.Contains("<span id=\"selected\">blah,blah</span>", browser.Post("lists$expandoList0", "blah", "lists$expandoList1", "blah",
				"lists$expandoList2", "blah", "submitButton", "Submit"));
		}
	}
}
