/*
 * Checks modules end to end over HTTP, as the host and as other visitors: the catalog adds them,
 * container verbs change them, and editors and action panels store their settings. NewPage creates
 * a page in the Default portal and records its ID in _pages. Because xUnit builds a fresh instance
 * per test and calls Dispose afterwards, every page a test made is removed, so tests never share
 * pages. Most tests follow one order: log in as Host, fetch the page, add modules through the
 * catalog, close it, then post verbs or postbacks to the zones.
 */
extern alias product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WelriNo.Process;
using WelriNo.Schema;
using Xunit;
using PersonalizationAdministration = product::System.Web.UI.WebControls.WebParts.PersonalizationAdministration;
using PersonalizationScope = System.Web.UI.WebControls.WebParts.PersonalizationScope;

namespace WelriNo.Tests
{
	// The modules, their verbs, editors and action panels through the started portal, each on a page
	// of its own that the test creates and deletes again.
	public class PortalModuleTests : PortalTest, IDisposable
	{
		/// <summary>
		/// These are the UniqueIDs of the catalog zone, editor zone and action panel. Posted field
		/// names are built by prefixing them, so they must match the rendered page's naming
		/// exactly.
		/// </summary>
		const string Catalog = "ctl00$ctl00$catalogZone", Editor = "ctl00$ctl00$editorZone", Panel = "ctl00$ctl00$SkinContent$_actionZone";
		/// <summary>
		/// Holds only the pages this instance created, so Dispose never touches the demo pages.
		/// </summary>
		readonly List<int> _pages = new List<int>();

		Page NewPage()
		{
			Page page = new Page(0, 1, "Test page", true, false, null, Guid.Empty);
			PageController.CreatePage(page, PortalController.GetPortalByName("Default"));
			// The ID is read only after CreatePage has run.
			_pages.Add(page.ID);
			return page;
		}

		public void Dispose()
		{
			foreach (int id in _pages)
			{
				// Looks each page up again and skips any a test already removed, as
				// DeletingAPageResetsItsSharedPersonalization does.
				Page page = PageController.GetPageByID(id);
				if (page != null)
					PageController.DeletePage(page);
			}
		}

		static string PathOf(Page page)
		{
			// This friendly path of a Default portal page is the form the rewriter maps to a
			// pageID query.
			return "/Portals/Default/" + page.ID + "/Default.aspx";
		}

		static Browser Host()
		{
			// Each call returns a new browser logged in as Host, the account every catalog and
			// verb action here needs.
			Browser browser = new Browser();
			browser.LogIn("Host", "HOST_ACCOUNT_PASSWORD");
			return browser;
		}

		/// <summary>Chooses a module and a zone in the catalog and presses Add.</summary>
		static string AddModule(Browser browser, Page page, string module, string zone)
		{
			// The catalog opens only from the page's own action list, so the page is fetched and
			// its Add modules link posted first. The Add post then names the module as "gwp" plus
			// its name and the zone as "Page", the page ID, "_" and the zone.
			browser.Get(PathOf(page));
			browser.PostBackOf("Add modules");
			return browser.Post("__EVENTTARGET", Catalog, "__EVENTARGUMENT", "Add",
				Catalog + "$modules", "gwp" + module, Catalog + "$zones", "Page" + page.ID + "_" + zone);
		}

		/// <summary>The zones and the containers of the modules in them, in the order they are shown.</summary>
		static string Layout(string html)
		{
			// Keeps each zone ID and the bare "WebPart_" prefix of each container, in document
			// order. For page 5 with one module in the left zone, the result reads "Page5_LeftZone
			// WebPart_ Page5_CenterZone Page5_RightZone".
			return string.Join(" ", Regex.Matches(html, "id=\"(?:ctl00_ctl00_SkinContent_)?(Page\\d+_\\w+Zone|WebPart_)").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		static string Panels(Browser browser)
		{
			// The greedy single-line match runs from the first center cell to the last closing td,
			// so it covers every panel between them.
			return Regex.Match(browser.Html, "<td class=\"center\">.*</td>", RegexOptions.Singleline).Value;
		}

		[Fact]
		public void TheCatalogAddsAModuleThatStaysOnThatPageForEveryone()
		{
			Page page = NewPage();
			Browser host = Host();
			host.Get(PathOf(page));
			string catalog = host.PostBackOf("Add modules");
			Assert.Contains(">Register user</option>", catalog);
			Assert.Contains(">Announcements</option>", catalog);
			Assert.Contains(">Text</option>", catalog);

			host.Post("__EVENTTARGET", Catalog, "__EVENTARGUMENT", "Add",
				Catalog + "$modules", "gwpText", Catalog + "$zones", "Page" + page.ID + "_RightZone");
			// Closing the catalog keeps the added container but removes the catalog's module list.
			Assert.Contains("WebPart_", host.PostBack(Catalog, "Close"));
			Assert.DoesNotContain(Catalog + "$modules", host.Html);

			// A fresh anonymous browser shows that the module is stored for every visitor. The
			// brand-new page in the last assertion shows that it stays on this page only.
			string seen = new Browser().Get(PathOf(page));
			Assert.Equal(string.Format("Page{0}_LeftZone Page{0}_CenterZone Page{0}_RightZone WebPart_", page.ID), Layout(seen));
			Assert.Contains("title=\"Text - Shows a stored text.\">Text</span>", seen);
			Assert.DoesNotContain("WebPart_", new Browser().Get(PathOf(NewPage())));
		}

		[Fact]
		public void ContainerVerbsMinimizeRestoreCloseAndDelete()
		{
			Page page = NewPage();
			Browser host = Host();
			AddModule(host, page, "Text", "LeftZone");
			AddModule(host, page, "Text", "LeftZone");
			// Two Text modules are added, so one container is still left after Close to test
			// Delete on.
			host.PostBack(Catalog, "Close");

			Assert.Contains("<div id=\"minimizableArea\" style=\"display:none;\">", host.Verb("Minimize"));
			// The hidden state survives a fresh Get, so Minimize is stored and not just rendered
			// once.
			Assert.Contains("display:none", host.Get(PathOf(page)));
			Assert.DoesNotContain("display:none", host.Verb("Restore"));

			host.Verb("Close");
			// Close takes exactly one of the two containers off the page.
			Assert.Single(Regex.Matches(host.Get(PathOf(page)), "WebPart_"));

			host.PostBackOf("Edit this page");
			// The delete handler sits in escaped script markup, so the page is unescaped before
			// searching it.
			Assert.Contains("return ConfirmDelete();", Regex.Unescape(host.Html));
			string scripts = "";
			// The functions that handler calls live in the WebResource.axd scripts the page links.
			// They are fetched here from their HTML-decoded URLs.
			foreach (Match src in Regex.Matches(host.Html, "<script src=\"(/WebResource.axd[^\"]+)\""))
				scripts += new Browser().Get(System.Web.HttpUtility.HtmlDecode(src.Groups[1].Value));
			Assert.Contains("function ConfirmDelete()", scripts);
			Assert.Contains("function showmenu(e, html)", scripts);
			host.Verb("Delete");
			Assert.DoesNotContain("WebPart_", new Browser().Get(PathOf(page)));
		}

		[Fact]
		public void ASignedInVisitorsChangesStayTheirOwn()
		{
			Page page = NewPage();
			AddModule(Host(), page, "Text", "LeftZone");
			string name = "own" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// The provider serves one application at a time, so it must point at the Default
			// portal before the user is created.
			System.Web.Security.Membership.Provider.ApplicationName = "Default";
			System.Web.Security.MembershipCreateStatus status;
			System.Web.Security.Membership.Provider.CreateUser(name, "password1", name + "@localhost", null, null, true, null, out status);
			Browser visitor = new Browser();
			visitor.LogIn(name, "password1");
			visitor.Get(PathOf(page));
			// The visitor's minimize is stored for that visitor alone: it returns on their next
			// Get, while an anonymous browser still sees the container open.
			Assert.Contains("display:none", visitor.Verb("Minimize"));
			Assert.Contains("display:none", visitor.Get(PathOf(page)));
			Assert.DoesNotContain("display:none", new Browser().Get(PathOf(page)));
		}

		[Fact]
		public void DraggingAContainerMovesItToAnotherZoneOrPosition()
		{
			Page page = NewPage();
			Browser host = Host();
			AddModule(host, page, "Text", "LeftZone");
			AddModule(host, page, "Announcements", "CenterZone");
			host.PostBack(Catalog, "Close");
			host.PostBackOf("Edit this page");
			// The first container ID in edit mode belongs to the Text module, because the left
			// zone renders before the center zone.
			string text = Regex.Match(host.Html, "WebPart_\\w+").Value;
			string center = "ctl00$ctl00$SkinContent$Page" + page.ID + "_CenterZone";

			// The argument reads "_Drag:", the container ID, ":" and the target index. Index 1
			// puts Text after Announcements in the center zone, which the layout and the markup
			// before it confirm.
			host.PostBack(center, "_Drag:" + text + ":1");
			Assert.Equal(string.Format("Page{0}_LeftZone Page{0}_CenterZone WebPart_ WebPart_ Page{0}_RightZone", page.ID), Layout(host.Html));
			Assert.Contains("Announcements</span>", host.Html.Substring(0, host.Html.IndexOf(text + "\"")));

			// Index 0 moves Text back in front, and an anonymous browser sees the new order, so
			// the move is stored for everyone.
			host.PostBack(center, "_Drag:" + text + ":0");
			string seen = new Browser().Get(PathOf(page));
			Assert.True(seen.IndexOf(text + "\"") < seen.IndexOf("Announcements</span>"));
		}

		[Fact]
		public void EditModeOpensCollapsibleEditorsWhoseChangesAreStored()
		{
			Page page = NewPage();
			Browser host = Host();
			AddModule(host, page, "Announcements", "CenterZone");
			host.PostBack(Catalog, "Close");
			// The toggle link now offers View this page, which shows that edit mode is on.
			Assert.Contains("View this page", host.PostBackOf("Edit this page"));

			Assert.Contains("Announcement settings", host.Verb("Module Settings"));
			// The same minimize argument collapses the editor and then expands it, swapping the
			// title each time.
			Assert.Contains("title=\"Expand Announcement settings\"", host.PostBack(Editor, "minimize:AnnouncementsEditor"));
			Assert.Contains("title=\"Collapse Announcement settings\"", host.PostBack(Editor, "minimize:AnnouncementsEditor"));

			string field = Editor + "$AnnouncementsEditor$_dateFormatField", showDate = Editor + "$AnnouncementsEditor$_showDateField";
			// Apply stores the format and redisplays the editor holding it. OK stores the next
			// format and closes the editor.
			Assert.Contains("value=\"yyyy\"", host.Post("__EVENTTARGET", Editor, "__EVENTARGUMENT", "Apply", field, "yyyy", showDate, "on"));
			Assert.DoesNotContain("AnnouncementsEditor", host.Post("__EVENTTARGET", Editor, "__EVENTARGUMENT", "OK", field, "dd.MM.yyyy", showDate, "on"));
			Assert.Contains("Edit this page", host.PostBackOf("View this page"));

			host.Verb("Add Announcement");
			host.Post("__EVENTTARGET", Panel, "__EVENTARGUMENT", "Ok", Panel + "$_titleField", "Dated", Panel + "$_textField", "text");
			// The format set by OK, dd.MM.yyyy, shows on the new announcement's date for anonymous
			// visitors.
			Assert.Contains(DateTime.Now.ToString("dd.MM.yyyy"), new Browser().Get(PathOf(page)));
		}

		[Fact]
		public void TheAnnouncementsPanelStoresWhatTheListShows()
		{
			Page page = NewPage();
			Browser host = Host();
			AddModule(host, page, "Announcements", "CenterZone");
			host.Verb("Add Announcement");
			// The verb opens the panel by putting its GUID into ctl, and Ok leads back to the
			// page's friendly path.
			Assert.EndsWith("?ctl=228f1323-fdde-4962-8a57-6d9ac6584eba", host.Url);

			host.Post("__EVENTTARGET", Panel, "__EVENTARGUMENT", "Ok", Panel + "$_titleField", "News", Panel + "$_textField", "Fish & chips");
			Assert.EndsWith(PathOf(page), host.Url);
			string seen = new Browser().Get(PathOf(page));
			Assert.Contains(">News<", seen);
			// Shown text is HTML-encoded, so "&" appears as "&amp;".
			Assert.Contains("Fish &amp; chips", seen);
		}

		[Fact]
		public void TheTextPanelLoadsAndStoresTheText()
		{
			Page page = NewPage();
			Browser host = Host();
			AddModule(host, page, "Text", "CenterZone");
			host.Verb("Change text");
			host.Post("__EVENTTARGET", Panel, "__EVENTARGUMENT", "Ok", Panel + "$panelControl", "First text");
			Assert.Contains("First text", host.Html);

			host.Verb("Change text");
			// Whitespace before the closing tag is removed so the stored text is compared exactly.
			Assert.Contains("First text</textarea>", Regex.Replace(host.Html, "\\s+</textarea>", "</textarea>"));
			host.Post("__EVENTTARGET", Panel, "__EVENTARGUMENT", "Apply", Panel + "$panelControl", "Second text");
			// Apply stores the text but keeps the panel open with ctl in the URL, and only Close
			// returns to the page.
			Assert.Contains("?ctl=", host.Url);
			host.PostBack(Panel, "Close");
			Assert.EndsWith(PathOf(page), host.Url);
			Assert.Contains("Second text", new Browser().Get(PathOf(page)));
		}

		[Fact]
		public void ActionPanelsOpenOnlyForAdministratorsOrWriters()
		{
			Browser host = Host();
			// Page 2 is opened with the portal-settings panel and then the announcement panel, and
			// Host gets both.
			host.Get("/Portals/Default/2/Default.aspx?ctl={40000000-0000-0000-0000-000000000001}");
			Assert.Contains("Portal Default: WelriNo Demo", Panels(host));
			host.Get("/Portals/Default/2/Default.aspx?ctl={228F1323-FDDE-4962-8A57-6D9AC6584EBA}");
			Assert.Contains("_titleField", Panels(host));

			Browser visitor = new Browser();
			visitor.Get("/Portals/Default/2/Default.aspx?ctl={228F1323-FDDE-4962-8A57-6D9AC6584EBA}");
			// An anonymous visitor gets the page without the announcement panel's fields.
			Assert.DoesNotContain("_titleField", Panels(visitor));
		}

		[Fact]
		public void TheRegisterUserModuleRegistersAUserWhoCanLogIn()
		{
			Page page = NewPage();
			AddModule(Host(), page, "RegisterUser", "LeftZone");
			string name = "reg" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// The same name is registered twice: the first attempt succeeds and the second is
			// refused as a duplicate.
			for (int attempt = 0; attempt < 2; attempt++)
			{
				Browser visitor = new Browser();
				visitor.Get(PathOf(page));
				// Field and button names are read from the rendered page, because the wizard's
				// naming prefix is only known there.
				string prefix = Regex.Match(visitor.Html, "name=\"([^\"]+\\$)UserName\"").Groups[1].Value;
				string button = Regex.Match(visitor.Html, "name=\"([^\"]+StepNextButtonButton)\"").Groups[1].Value;
				visitor.Post(prefix + "UserName", name, prefix + "Password", "secret12", prefix + "ConfirmPassword", "secret12",
					prefix + "Email", name + "@localhost", button, "Create User");
				Assert.Contains(attempt == 0 ? "Your account has been successfully created." : "Please enter a different user name.", visitor.Html);
			}
			Browser user = new Browser();
			user.LogIn(name, "secret12");
			Assert.Contains(">" + name + "</span>", user.Get("/"));
		}

		[Fact]
		public void DeletingAPageResetsItsSharedPersonalization()
		{
			Page page = NewPage();
			AddModule(Host(), page, "Text", "LeftZone");
			PageController.DeletePage(PageController.GetPageByID(page.ID));
			// ResetState must find nothing to reset for the deleted page's internal path, so
			// DeletePage has already cleared its shared personalization.
			Assert.Equal(0, PersonalizationAdministration.Provider.ResetState(PersonalizationScope.Shared, new[] { "/" + page.ID + "/Default.aspx" }, null));
		}
	}
}
