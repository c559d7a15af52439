/*
 * Drives the URL rewriter, the folder helper and the resource-link helper directly, with no
 * request involved. Each assertion pins one portal, page ID, path or query to the exact string the
 * code must return.
 */
using System;
using System.Collections.Specialized;
using WelriNo.Core.Utils;
using WelriNo.FriendlyUrls;
using WelriNo.Schema;
using Xunit;

namespace WelriNo.Tests
{
	// Paths and links as the hosting code calls them.
	public class LibraryTests : PortalTest
	{
		[Fact]
		public void TheRewriterTurnsFriendlyPathsIntoInternalOnesAndBack()
		{
			// This is static and must be set before any conversion, because paths with no portal
			// segment, like /Images/logo.gif below, take this name.
			UrlRewriter.DefaultPortalName = "Default";
			UrlRewriter rewriter = UrlRewriter.Instance;
			Assert.Equal("/Portals/Private/8/Default.aspx", rewriter.CreateFriendlyRelativePath("Private", 8));
			// A null page ID leaves out the ID segment, and the trailing name and value pair
			// becomes the query string.
			Assert.Equal("/Portals/Default/Default.aspx?ctl=x", rewriter.CreateFriendlyRelativePath("Default", null, "ctl", "x"));
			Assert.Equal("/Default.aspx?pageID=8", rewriter.CreateInternalRelativePath("Private", 8));

			NameValueCollection query = new NameValueCollection { { "ctl", "x" } };
			// The incoming query's entries come first and pageID is appended after them, while the
			// portal name and page segment leave the path.
			Assert.Equal("/Default.aspx?ctl=x&pageID=8", rewriter.ConvertFriendlyToInternalRelativePath("/Portals/Private/8/Default.aspx", query));
			Assert.Equal("/Default.aspx?pageID=8", rewriter.ConvertFriendlyToInternalRelativePath("/Portals/Private/8", null));
			Assert.Equal("/Portals/Private/Images/logo.gif", rewriter.ConvertFriendlyToInternalRelativePath("/Portals/Private/Images/logo.gif", null));
			Assert.Equal("/Portals/Default/Images/logo.gif", rewriter.ConvertFriendlyToInternalRelativePath("/Images/logo.gif", null));
			// A page ID segment in front of a file that is not a page is dropped, and the portal
			// segment stays.
			Assert.Equal("/Portals/Default/FileResource.res", rewriter.ConvertFriendlyToInternalRelativePath("/Portals/Default/3/FileResource.res", null));
		}

		[Fact]
		public void FoldersAndResourceLinksFollowThePortal()
		{
			Portal portal = new Portal("Private", "", "", "", null, null, null, Guid.Empty);
			Assert.Equal("~/Portals/Private/Images", FolderManager.GetPortalFolderVirtualPath(portal, PortalFolders.Images));
			Assert.Equal("~/Portals/Private", FolderManager.GetPortalFolderVirtualPath(portal, 0));
			Assert.Equal("FileResource.res?resID={10000000-0000-0000-0000-000000000001}",
				ResourceManager.GetResourceClientHyperlink(new Guid("10000000-0000-0000-0000-000000000001")));
			// A null ID gives an empty string rather than a link with an empty resID.
			Assert.Equal("", ResourceManager.GetResourceClientHyperlink(null));
		}
	}
}
