/*
 * Integration tests that go through the portal's controllers and data providers. They cover
 * loading a portal with its skin and page tree, optimistic concurrency through timestamp GUIDs,
 * creating, updating and deleting pages, and how SQL errors are mapped. They also check lookups of
 * skins, containers, modules and action panels, and the storage of file resources, security tokens
 * and announcements. The tests that write data use fresh GUIDs or names, so repeated runs and the
 * demo rows do not collide; the page test deletes the page it creates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WelriNo.Core.Security;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Modules.AnnouncementsModule.DataAccess;
using WelriNo.Process;
using WelriNo.Schema;
using Xunit;

namespace WelriNo.Tests
{
	// Against the demo database through the SQL Server stand-in, as the README's start command runs it.
	public class DataTests : PortalTest
	{
		[Fact]
		public void PortalLoadsWithSkinAndPageTreeByNameOrPage()
		{
			Portal portal = PortalController.GetPortalByName("Default", true);
			Assert.Equal("WelriNo Demo", portal.Title);
			Assert.Equal("Demo", portal.Skin.Name);
			Assert.Equal("Demo", portal.Skin.Container.Name);
			Assert.Equal("Home", portal.RootPage.Title);
			// Page 3 must report the Alt skin and container even though the portal's own skin is
			// Demo.
			Assert.Equal("Alt", portal.FindPageByID(3).Skin.Name);
			Assert.Equal("Alt", portal.FindPageByID(3).Container.Name);

			Assert.Equal("Private", PortalController.GetPortalByPageID(8).Name);
			// An unknown portal name must give null rather than an exception.
			Assert.Null(PortalController.GetPortalByName("NoSuchPortal"));
		}

		[Fact]
		public void UpdatingAPortalWithAStaleTimestampIsAConcurrencyError()
		{
			// Both copies are read before either update, so they start with the same timestamp.
			Portal first = PortalController.GetPortalByName("Default", true);
			Portal second = PortalController.GetPortalByName("Default", true);
			Guid read = first.Timestamp;
			PortalController.UpdatePortal(first);
			// A successful update must hand back a new timestamp on the object passed in, so that
			// object stays usable for another update.
			Assert.NotEqual(read, first.Timestamp);
			Assert.Equal("Demo", PortalController.GetPortalByName("Default", true).Skin.Name);
			// The second copy still carries the timestamp from before the first update, so its
			// write is rejected.
			Assert.Throws<DataAccessConcurrencyException>(() => PortalController.UpdatePortal(second));
		}

		[Fact]
		public void PagesAreCreatedUpdatedAndDeleted()
		{
			Portal portal = PortalController.GetPortalByName("Default", true);
			// The page starts with ID 0 and an empty timestamp; CreatePage must fill in page.ID,
			// because every later step looks the page up by it.
			Page page = new Page(0, portal.RootPage.ID, "Created", true, false, null, Guid.Empty);
			PageController.CreatePage(page, portal);
			Assert.Equal("Created", PageController.GetPageByID(page.ID).Title);
			Assert.Contains(PageController.GetPagesByPortal(portal), p => p.ID == page.ID);

			// The timestamp is kept from before the update so a copy built with it at 842 is out
			// of date.
			Guid stale = page.Timestamp;
			page.Title = "Updated";
			PageController.UpdatePage(page);
			Assert.Equal("Updated", PageController.GetPageByID(page.ID).Title);
			Page old = new Page(page.ID, page.ParentID, "Stale", true, false, null, stale);
			Assert.Throws<DataAccessConcurrencyException>(() => PageController.UpdatePage(old));

			PageController.DeletePage(page);
			Assert.Null(PageController.GetPageByID(page.ID));
		}

		[Fact]
		public void ASqlErrorOtherThanConcurrencyIsADataAccessException()
		{
			Page page = new Page(0, null, "Orphan", true, false, null, Guid.Empty);
			// A portal with this name does not exist, so the insert fails in SQL. xUnit's
			// Assert.Throws demands the exact type, so any subtype of DataAccessException, such as
			// a concurrency error, would fail this test.
			Assert.Throws<DataAccessException>(() => PageController.CreatePage(page, new Portal("NoSuchPortal", "", "", "", null, null, null, Guid.Empty)));
		}

		[Fact]
		public void SkinsContainersModulesAndActionPanelsAreListedAndFound()
		{
			Assert.Contains(SkinController.GetSkins("Default"), s => s.Name == "Alt");
			Assert.Equal("Alt.master", SkinController.GetSkinByName("Alt").VirtualPath);
			Assert.Null(SkinController.GetSkinByName("NoSuchSkin"));
			Assert.Equal("Demo.ascx", ContainerController.GetContainerByName("Demo").VirtualPath);
			Assert.Equal(2, ContainerController.GetContainers().Count);
			Assert.Contains(ModuleController.GetModules(), m => m.Name == "Announcements");
			// Single() also requires that the Default portal has exactly one panel of Portal
			// scope.
			Assert.Equal("Portal settings", ActionPanelController.GetActionPanelsByScope("Portal", "Default").Single().FriendlyName);
			Assert.Contains("AnnouncementsEdit", ActionPanelController.GetActionPanel(new Guid("228F1323-FDDE-4962-8A57-6D9AC6584EBA"), "Default").TypeName);
			// A panel ID that is not found for the Private portal must give null.
			Assert.Null(ActionPanelController.GetActionPanel(new Guid("40000000-0000-0000-0000-000000000001"), "Private"));
		}

		[Fact]
		public void FileResourcesAreListedReadAndAdded()
		{
			// Single() requires exactly one child folder under the Default portal's root folder,
			// and that folder must in turn have exactly one child, Gallery.
			FileFolder images = FileResourceController.GetFolders("Default").ChildFolders.Single();
			Assert.Equal("Gallery", images.ChildFolders.Single().Name);
			Assert.Equal("dot.gif", FileResourceController.GetFilesByFolder(images.ChildFolders[0].ID).Single().Filename);

			Guid logo = new Guid("10000000-0000-0000-0000-000000000001");
			Assert.Equal("image/png", FileResourceController.GetFileResource(logo).MimeType);
			// Reading the first byte checks that the stored content comes back, not just the
			// file's metadata.
			Assert.Equal(0x89, FileResourceController.GetFileBytes(logo)[0]);
			Assert.Null(FileResourceController.GetFileResource(null));

			string name = "added-" + Guid.NewGuid() + ".bin";
			// The byte cast wraps, so values repeat 0 to 255 every 256 bytes. The whole array is
			// compared at 886, so any lost, cut or reordered byte fails.
			byte[] bytes = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();
			FileResourceController.AddFileResource(new FileResource(Guid.Empty, name, "application/octet-stream", null, Guid.Empty), bytes, "Default");
			FileResource added = FileResourceController.GetFiles("Default").Single(f => f.Filename == name);
			Assert.Equal(bytes, FileResourceController.GetFileBytes(added.ID));
		}

		[Fact]
		public void ASecurityTokenIsStoredAndReadBack()
		{
			SecurityToken token = new SecurityToken(Guid.NewGuid());
			SecurityRule rule = new SecurityRule();
			rule.UserNames = new List<string> { "someone" };
			rule.AllowWrite = true;
			token.Rules.Add(rule);
			SqlSecurityProvider provider = new SqlSecurityProvider();
			// The same token is stored twice, so the second call must work on a token that already
			// exists. Single() at 902 then requires that its one rule was not stored twice.
			provider.SetToken(token);
			provider.SetToken(token);

			SecurityToken read = provider.GetToken(token.TokenID.Value);
			Assert.Equal("someone", read.Rules.Single().UserNames.Single());
			Assert.True(read.Rules[0].AllowWrite);
			// A token ID that was never stored gives null.
			Assert.Null(provider.GetToken(Guid.NewGuid()));
		}

		[Fact]
		public void AnnouncementsAreAddedListedAndCleared()
		{
			AnnouncementDataAccessProvider provider = DataAccessFactory.CreateProvider<AnnouncementDataAccessProvider>();
			// A fresh module ID per run keeps this test from reading announcements left by other
			// runs.
			string moduleID = "test" + Guid.NewGuid().ToString("N");
			provider.AddAnnouncement(moduleID, "Title", "Text", new DateTime(2026, 12, 1));
			using (IDataReader reader = provider.GetAnnouncements(moduleID))
			{
				Assert.True(reader.Read());
				Assert.Equal("Title", reader["ann_Title"]);
			}
			// After clearing, the same module must return no rows at all.
			provider.ClearAnnouncements(moduleID);
			using (IDataReader reader = provider.GetAnnouncements(moduleID))
				Assert.False(reader.Read());
		}
	}
}
