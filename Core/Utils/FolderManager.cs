namespace WelriNo.Core.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web;
    using System.Web.Hosting;
    using WelriNo.FriendlyUrls;
    using WelriNo.Schema;

    /// <summary>
    /// Encapsulates the WelriNo folders used to store files.
    /// </summary>
    public static class FolderManager
    {
        /// <summary>
        /// Gets the virtual path of the skin file.
        /// </summary>
        /// <param name="skin"></param>
        public static string GetSkinVirtualPath(SkinSettings skin)
        {
            return GetSkinResourceVirtualPath(skin, skin.VirtualPath);
        }

        /// <summary>
        /// Gets the skin resource absolute path.
        /// </summary>
        /// <param name="skin">The skin.</param>
        /// <param name="resourceName">Name of the resource.</param>
        public static string GetSkinResourceAbsolutePath(SkinSettings skin, string resourceName)
        {
            return VirtualPathUtility.ToAbsolute(GetSkinResourceVirtualPath(skin, resourceName));
        }

        /// <summary>
        /// Gets the skin resource virtual path.
        /// </summary>
        /// <param name="skin">The skin.</param>
        /// <param name="resourceName">Name of the skin resource.</param>
        public static string GetSkinResourceVirtualPath(SkinSettings skin, string resourceName)
        {
            VirtualUriBuilder uriBuilder = new VirtualUriBuilder(HttpRuntime.AppDomainAppVirtualPath);
            uriBuilder.Filename = resourceName;
            uriBuilder.PortalName = _WelriNo.CurrentPortal.Name;
            // The portal name goes into the path, so each portal gets its own skin folder.
            uriBuilder.UsePortalName = true;
            // These parts give a path of the form Skins/skin name/resource under the portal.
            uriBuilder.PathParts.AddRange(new string[] { "Skins", skin.Name });
            return uriBuilder.ToString();
        }

        /// <summary>
        /// Gets the style sheet virtual path .
        /// </summary>
        /// <param name="skin">The skin.</param>
        public static string GetStyleSheetVirtualPath(SkinSettings skin)
        {
            VirtualUriBuilder uriBuilder = new VirtualUriBuilder(HttpRuntime.AppDomainAppVirtualPath);
            return uriBuilder.ToString();
        }

        /// <summary>
        /// Gets the module virtual path.
        /// </summary>
        /// <param name="module">The module.</param>
        public static string GetUserControlModuleVirtualPath(ModuleSettings module)
        {
            // Used for modules whose path ends in .ascx; for module "News" with path "View.ascx"
            // it gives ~/Modules/News/View.ascx.
            return "~/Modules/" + module.Name + "/" + module.VirtualPath;
        }

        /// <summary>
        /// Gets the virtual path under the web site for the specified container.
        /// </summary>
        /// <param name="container">The container.</param>
        public static string GetContainerVirtualPath(ContainerSettings container)
        {
            return GetContainerResourceVirtualPath(container, container.VirtualPath);
        }

        /// <summary>
        /// Gets the container resource virtual path.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="resourceName">Name of the resource.</param>
        public static string GetContainerResourceVirtualPath(ContainerSettings container, string resourceName)
        {
            VirtualUriBuilder uriBuilder = new VirtualUriBuilder(HttpRuntime.AppDomainAppVirtualPath);
            uriBuilder.Filename = resourceName;
            uriBuilder.PortalName = _WelriNo.CurrentPortal.Name;
            uriBuilder.UsePortalName = true;
            // These parts give a path of the form Containers/container name/resource under the
            // portal.
            uriBuilder.PathParts.AddRange(new string[] { "Containers", container.Name });
            return uriBuilder.ToString();
        }

        /// <summary>
        /// Gets the portal folders virtual path.
        /// </summary>
        /// <param name="portal">The portal.</param>
        /// <param name="folder">The folder.</param>
        public static string GetPortalFolderVirtualPath(Portal portal, PortalFolders folder)
        {
            string folderPath = "~/Portals/" + portal.Name;
            // Images wins when several flags are set; with neither flag set the portal root folder
            // is returned.
            if (((PortalFolders.Images & folder) == PortalFolders.Images))
            {
                folderPath += "/Images";
            }
            else if (((PortalFolders.PublicDownloads & folder) == PortalFolders.PublicDownloads))
            {
                folderPath += "/PublicDownloads";
            };
            return folderPath;
        }

        /// <summary>
        /// Gets the portal logo virtual path.
        /// </summary>
        public static string GetPortalLogoVirtualPath()
        {
            return String.Empty;
        }

        /// <summary>
        /// Gets the portal image virtual path.
        /// </summary>
        /// <param name="imageFileName">Name of the image file.</param>
        public static string GetPortalImageVirtualPath(string imageFileName)
        {
            // The file name is appended as given, with no check on its content.
            return "~/Portals/" + _WelriNo.CurrentPortal.Name + "/Images/" + imageFileName;
        }

        /// <summary>
        /// Searches for all files in the configured subfolder(s) matching the search filter.
        /// </summary>
        /// <param name="folders"></param>
        /// <param name="searchFilter"></param>
        /// <param name="searchSubFolders"></param>
        public static string[] SearchPortalFolders(PortalFolders folders, string searchFilter, bool searchSubFolders)
        {
            string path = HttpContext.Current.Server.MapPath(GetPortalFolderVirtualPath(_WelriNo.CurrentPortal, folders));
            // Throws when the mapped folder does not exist.
            return Directory.GetFiles(path, searchFilter, searchSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }
    }
}
