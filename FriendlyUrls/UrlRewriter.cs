/*
 * Abstract base for rewriters. It fixes the default file name and the page ID key, lazily creates
 * one instance of the configured concrete type, and offers overloads that pack an optional key and
 * value into a collection before calling the abstract methods.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Security.Permissions;
using System.Web;
using WelriNo.FriendlyUrls.Configuration;

namespace WelriNo.FriendlyUrls
{
    public abstract class UrlRewriter
    {
        public static readonly string ApplicationFileName = "Default.aspx";
        public static readonly string PageIDQueryStringKey = "pageID";


        /// <summary>
        /// Public and writable. DefaultUrlRewriter starts each conversion with this portal name,
        /// and it shows only when no portal segment is parsed and the file is not a page.
        /// </summary>
        public static string DefaultPortalName = null;


        // Singleton instance of the actual UrlRewriter with lazy initialisation
        private static UrlRewriter _instance = null;
        public static UrlRewriter Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Reads the "friendlyUrls" section and takes the entry named by
                    // defaultRewriter. If no entry has that name, the lookup returns null and the
                    // exception below is raised.
                    UrlRewritersSection section = (UrlRewritersSection)ConfigurationManager.GetSection("friendlyUrls");
                    UrlRewriterSettings settings = section.Rewriters[section.DefaultRewriter];

                    if (settings == null)
                    {
                        throw new ConfigurationErrorsException("No url rewriter configured.");
                    }

                    // Create the UrlRewriter via reflection.
                    Type providerType = Type.GetType(settings.Type);
                    _instance = (UrlRewriter)Activator.CreateInstance(providerType);
                }
                return _instance;
            }
        }


        /// <summary>
        /// Passes a null collection, which DefaultUrlRewriter checks for before copying.
        /// </summary>
        public string CreateFriendlyRelativePath(string portalName, int? pageID)
        {
            return CreateFriendlyRelativePath(portalName, pageID, null);
        }

        public string CreateFriendlyRelativePath(string portalName, int? pageID, string queryStringKey, object queryStringValue)
        {
            NameValueCollection queryString = new NameValueCollection();

            // A null or empty key sends an empty collection. With a real key, a null value throws
            // when ToString is called on it.
            if (!String.IsNullOrEmpty(queryStringKey))
            {
                queryString.Add(queryStringKey, queryStringValue.ToString());
            }

            return CreateFriendlyRelativePath(portalName, pageID, queryString);
        }

        public string CreateInternalRelativePath(string portalName, int pageID)
        {
            return CreateInternalRelativePath(portalName, pageID, null);
        }

        public string CreateInternalRelativePath(string portalName, int pageID, string queryStringKey, object queryStringValue)
        {
            NameValueCollection queryString = new NameValueCollection();

            if (!String.IsNullOrEmpty(queryStringKey))
            {
                queryString.Add(queryStringKey, queryStringValue.ToString());
            }

            return CreateInternalRelativePath(portalName, pageID, queryString);
        }


        public abstract string CreateFriendlyRelativePath(string portalName, int? pageID, NameValueCollection queryString);

        public abstract string CreateInternalRelativePath(string portalName, int pageID, NameValueCollection queryString);

        public abstract string ConvertFriendlyToInternalRelativePath(string friendlyRelativePath, NameValueCollection queryString);
    }
}
