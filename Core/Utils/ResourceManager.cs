/*
 * Thin static wrappers over FileResourceController, plus building the relative URL a browser uses
 * to fetch a file resource by its ID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Web.UI;

using WelriNo.Process;
using WelriNo.Schema;

namespace WelriNo.Core.Utils
{
    public static class ResourceManager
    {
     
        public static FileResource GetFileResource(Guid ? resourceID)
        {
            return FileResourceController.GetFileResource(resourceID);
        }

        public static byte[] GetFileBytes(Guid resourceID)
        {
            return FileResourceController.GetFileBytes(resourceID);
        }

        /// <summary>
        /// Returns an empty string for a null ID. Otherwise the "B" format writes the GUID in
        /// braces with hyphens, giving "FileResource.res?resID={...}".
        /// </summary>
        public static string GetResourceClientHyperlink(Guid ? resourceID)
        {
            string hyperlink = "";

            if (resourceID.HasValue)
            {
                hyperlink = string.Format("FileResource.res?resID={0}", resourceID.Value.ToString("B"));
            }

            return hyperlink;
        }
        
    }
}
