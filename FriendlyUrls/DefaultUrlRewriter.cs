/*
 * Maps between friendly portal paths and internal Default.aspx URLs that carry a pageID query
 * value, always building the result with a VirtualUriBuilder rooted at the application path.
 * Conversion splits a friendly path into segments, takes the last segment as the file name, and
 * classifies the rest from the left. Portal names recurse until a numeric page ID or the Images
 * folder is met, and whatever follows that becomes folder parts. Requests for anything other than
 * .aspx files keep their portal folder but drop the query string.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace WelriNo.FriendlyUrls
{
    public class DefaultUrlRewriter : UrlRewriter
    {
        private enum PathPartType
        {
            SystemDir,
            PageIdentifier,
            PortalIdentifier,
            File
        }

        /// <summary>
        /// Gives the application root, then Default.aspx, then the caller's query values, then
        /// pageID. The indexer replaces any pageID already passed in: app "/app", page 7, {a=1}
        /// gives "/app/Default.aspx?a=1&amp;pageID=7".
        /// </summary>
        public override string CreateInternalRelativePath(string portalName, int pageID, NameValueCollection queryString)
        {
            VirtualUriBuilder builder = new VirtualUriBuilder(HttpRuntime.AppDomainAppVirtualPath);

            builder.Filename = UrlRewriter.ApplicationFileName;

            if (queryString != null)
            {
                builder.QueryString.Add(queryString);
            }

            builder.QueryString[UrlRewriter.PageIDQueryStringKey] = pageID.ToString();

            return builder.ToString();
        }

        /// <summary>
        /// Portal "shop" and page 7 under "/app" give "/app/Portals/shop/7/Default.aspx". A null or
        /// empty portal name drops the Portals segment.
        /// </summary>
        public override string CreateFriendlyRelativePath(string portalName, int? pageID, NameValueCollection queryString)
        {
            VirtualUriBuilder builder = new VirtualUriBuilder(HttpRuntime.AppDomainAppVirtualPath);

            builder.Filename = UrlRewriter.ApplicationFileName;

            builder.PortalName = portalName;

            if (pageID != null)
            {
                builder.PathParts.Add(pageID.Value.ToString());
            }

            if (queryString != null)
            {
                builder.QueryString.Add(queryString);
            }

            builder.UsePortalName = true;

            return builder.ToString();
        }

        /// <summary>
        /// The friendly path must start with the application virtual path, since that many
        /// characters are cut off.
        /// </summary>
        public override string ConvertFriendlyToInternalRelativePath(string friendlyRelativePath, NameValueCollection queryString)
        {
            string desiredRelativePath = friendlyRelativePath.Substring(HttpRuntime.AppDomainAppVirtualPath.Length);

            /*
             * If there is no extension
             */
            if (string.IsNullOrEmpty(VirtualPathUtility.GetExtension(desiredRelativePath)))
            {
                // On Windows Path.Combine joins with a backslash, giving "/shop/12\Default.aspx",
                // which the next line turns into forward slashes.
                desiredRelativePath = System.IO.Path.Combine(desiredRelativePath, UrlRewriter.ApplicationFileName);
            }

            desiredRelativePath = desiredRelativePath.Replace("\\", "/").TrimStart('/');

            string[] pathParts = desiredRelativePath.Split('/');

            VirtualUriBuilder builder = new VirtualUriBuilder(HttpRuntime.AppDomainAppVirtualPath);

            if (queryString != null)
            {
                builder.QueryString.Add(queryString);
            }

            builder.PortalName = UrlRewriter.DefaultPortalName;

            // Split always yields at least one element, so the clip below never gets an empty
            // array.
            builder.Filename = pathParts[pathParts.Length - 1];

            pathParts = ClipLastItem(pathParts);

            ParsePathFromStart(pathParts, builder);

            // if it's not a page, do not use the query string !
            if (!string.Equals(VirtualPathUtility.GetExtension(desiredRelativePath), ".aspx", StringComparison.OrdinalIgnoreCase))
            {
                builder.UseQueryString = false;
                builder.UsePortalName = true;
            }

            return builder.ToString();
        }

        private void ParsePathFromStart(string[] pathParts, VirtualUriBuilder builder)
        {
            if (pathParts.Length > 0)
            {
                switch (DeterminePartType(pathParts[0]))
                {
                    case PathPartType.PageIdentifier:
                        ParsePathFromPageID(pathParts, builder);
                        break;

                    case PathPartType.SystemDir:
                        ParsePathFromSystemDir(pathParts, builder);
                        break;

                    default:
                        ParsePathFromPortalName(pathParts, builder);
                        break;
                }
            }
        }

        /// <summary>
        /// Each portal-type segment overwrites the last, so "Portals/shop/7" ends with PortalName
        /// "shop".
        /// </summary>
        private void ParsePathFromPortalName(string[] pathParts, VirtualUriBuilder builder)
        {
            builder.PortalName = pathParts[0];

            pathParts = ClipFirstItem(pathParts);

            if (pathParts.Length > 0)
            {
                switch (DeterminePartType(pathParts[0]))
                {
                    case PathPartType.PageIdentifier:
                        ParsePathFromPageID(pathParts, builder);
                        break;

                    case PathPartType.SystemDir:
                        ParsePathFromSystemDir(pathParts, builder);
                        break;

                    default:
                        ParsePathFromPortalName(pathParts, builder);
                        break;
                }
            }
        }

        /// <summary>
        /// Every segment after the page ID is kept as a folder, whatever its type.
        /// </summary>
        private void ParsePathFromPageID(string[] pathParts, VirtualUriBuilder builder)
        {
            builder.QueryString[UrlRewriter.PageIDQueryStringKey] = pathParts[0];

            pathParts = ClipFirstItem(pathParts);

            if (pathParts.Length > 0)
            {
                ParsePathFromSystemDir(pathParts, builder);
            }
        }

        private void ParsePathFromSystemDir(string[] pathParts, VirtualUriBuilder builder)
        {
            builder.PathParts.AddRange(pathParts);
        }

        /// <summary>
        /// Callers check the length first, since an empty array would make the new size negative.
        /// </summary>
        private string[] ClipFirstItem(string[] items)
        {
            string[] clippedItems = new string[items.Length - 1];

            Array.Copy(items, 1, clippedItems, 0, items.Length - 1);

            return clippedItems;
        }

        private string[] ClipLastItem(string[] items)
        {
            string[] clippedItems = new string[items.Length - 1];

            Array.Copy(items, 0, clippedItems, 0, items.Length - 1);

            return clippedItems;
        }

        /// <summary>
        /// Only "Images" (any case) counts as a system folder. Any integer, negative ones included,
        /// counts as a page ID, and everything else is a portal name.
        /// </summary>
        private PathPartType DeterminePartType(string part)
        {          
            PathPartType type = PathPartType.PortalIdentifier;

            int pageID;

            if (string.Equals(part, "Images", StringComparison.InvariantCultureIgnoreCase))
            {
                type = PathPartType.SystemDir;
            }

            if (int.TryParse(part, out pageID))
            {
                type = PathPartType.PageIdentifier;
            }

            return type;
        }
    }
}
