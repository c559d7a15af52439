/*
 * Checks Portal's page tree and VirtualUriBuilder on objects built in memory, with no request or
 * stored data involved.
 */
using System;
using System.Collections.Generic;
using WelriNo.FriendlyUrls;
using WelriNo.Schema;
using Xunit;

namespace WelriNo.Tests
{
	public class SchemaTests : PortalTest
	{
		static Page NewPage(int id, int? parentID)
		{
			return new Page(id, parentID, "Page " + id, true, false, null, Guid.Empty);
		}

		[Fact]
		public void PortalBuildsThePageTreeAndFindsPagesInIt()
		{
			Portal portal = new Portal("Default", "Title", "", "", null, null, null, Guid.Empty);
			Page child = NewPage(2, 1), grandChild = NewPage(3, 2);
			// The pages are listed out of order, with a grandchild first. The tree is still built
			// from parent IDs: page 1, the only page without a parent, becomes the root, and pages
			// 2 and 4 become its children.
			portal.Pages = new List<Page> { grandChild, NewPage(1, null), child, NewPage(4, 1) };

			Assert.Equal(1, portal.RootPage.ID);
			Assert.Equal(2, portal.RootPage.ChildPages.Count);
			Assert.Same(grandChild, portal.FindPageByID(3));
			Assert.Same(portal.RootPage, portal.FindPageByID(1));
			Assert.Null(portal.FindPageByID(99));
			// CurrentPage refuses a page object that is not in the tree, even one with the same ID
			// as page 2.
			Assert.Throws<ApplicationException>(() => portal.CurrentPage = NewPage(2, 1));
		}

		[Fact]
		public void VirtualUriBuilderJoinsApplicationPortalPartsAndQuery()
		{
			VirtualUriBuilder builder = new VirtualUriBuilder("/app/");
			builder.UsePortalName = true;
			builder.PortalName = "Default";
			builder.PathParts.Add("5");
			builder.Filename = "Default.aspx";
			builder.QueryString["a"] = "1";
			builder.QueryString["b"] = "2";
			Assert.Equal("/app/Portals/Default/5/Default.aspx?a=1&b=2", builder.ToString());

			// Turning off the application path and query and clearing the portal name leaves only
			// the path parts and the file name.
			builder.UseApplicationPath = false;
			builder.UseQueryString = false;
			builder.PortalName = "";
			Assert.Equal("/5/Default.aspx", builder.ToString());
		}
	}
}
