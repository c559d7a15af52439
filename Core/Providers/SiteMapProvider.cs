/*
 * Builds ASP.NET site-map nodes from the current portal's page tree. Each node's key is the page
 * ID as text and its URL is the friendly path for that page, and nodes are turned back into pages
 * by parsing that key. Child and root lookups skip pages the current user may not see, while the
 * parent lookup does not check visibility.
 */
using System;
using System.Web;

using WelriNo.FriendlyUrls;
using WelriNo.Schema;
using WelriNo.Core.Security;

namespace WelriNo.Core.Providers
{
    public class SiteMapProvider : System.Web.SiteMapProvider
    {
        /// <summary>
        /// The rawUrl argument is ignored; the node returned is always the one for the portal's
        /// current page, or null when there is none.
        /// </summary>
        public override System.Web.SiteMapNode FindSiteMapNode(string rawUrl)
        {
            return CreateNodeForPage(_WelriNo.CurrentPortal.CurrentPage);
        }


        public override System.Web.SiteMapNodeCollection GetChildNodes(System.Web.SiteMapNode node)
        {
            System.Web.SiteMapNodeCollection nodes = new System.Web.SiteMapNodeCollection();
            Page page = FindPageByNodeKey(node.Key);

            foreach (Page childPage in page.ChildPages)
            {
                if (IsVisible(childPage))
                { 
                    nodes.Add(CreateNodeForPage(childPage));
                }

            }

            return nodes;
        }

        public override System.Web.SiteMapNode GetParentNode(System.Web.SiteMapNode node)
        {
            System.Web.SiteMapNode parent = null;
            
            Page page = FindPageByNodeKey(node.Key);

            if (page.ParentID.HasValue)
            {
                Page parentPage = _WelriNo.CurrentPortal.FindPageByID(page.ParentID.Value);

                parent = CreateNodeForPage(parentPage);
            }

            return parent;
        }


        /// <summary>
        /// Returns null when the portal has no root page or when the user may not see it.
        /// </summary>
        protected override System.Web.SiteMapNode GetRootNodeCore()
        {
            System.Web.SiteMapNode root = null;
            Page page = _WelriNo.CurrentPortal.RootPage;
            if (!(page == null || !IsVisible(page)))
            {
                root = CreateNodeForPage(page);
            }

            return root;
        }

        private System.Web.SiteMapNode CreateNodeForPage(Page page)
        {
            System.Web.SiteMapNode node = null;
            
            if (page != null)
            {
                string nodeUrl = UrlRewriter.Instance.CreateFriendlyRelativePath(_WelriNo.CurrentPortal.Name, page.ID);
                node = new System.Web.SiteMapNode(this, page.ID.ToString(), nodeUrl, page.Title);
            }
            
            return node;
        }

        /// <summary>
        /// int.Parse throws for a key that is not an integer, so only keys produced by
        /// CreateNodeForPage are expected here.
        /// </summary>
        private Page FindPageByNodeKey(string key)
        {
            int id = int.Parse(key);
            return _WelriNo.CurrentPortal.FindPageByID(id);
        }

        /// <summary>
        /// Administrators see every page. Anyone else needs read access to the page's token, the
        /// page must be shown in menus, and it must not be flagged to hide from signed-in users
        /// while the request is authenticated. For example, a readable menu page with
        /// HideWhenLoggedIn set is visible to an anonymous visitor but not after login.
        /// </summary>
        private bool IsVisible(Page page)
        {
            Boolean isVisible = false;
            if (WelriNo.Core.Security.Security.IsCurrentUserAdministrator)
            {
                isVisible = true;
            }
            else
            {
                if (Core.Security.Security.AllowsRead(page.SecurityToken))
                {
                    
                    if (!((page.HideWhenLoggedIn && HttpContext.Current.User.Identity.IsAuthenticated) || !page.DisplayInMenus))
                    {
                        isVisible = true;
                    }
                }
            }

            return isVisible;
        }
    }
}
