using System;
using System.Configuration;
using System.Web;
using System.Web.Caching;
using WelriNo.FriendlyUrls;
using WelriNo.Process;
using WelriNo.Schema;

namespace WelriNo.Core.HttpModules
{
    public class PortalLoaderModule : IHttpModule
    {
        private static readonly String DefaultPortalConfigurationKey = "DefaultPortal";
        private static readonly String DefaultSkinConfigurationKey = "DefaultSkin";
        private static String _defaultPortalName = null;
        private static String _defaultSkinName = null;

        /// <summary>
        /// Both settings are required; a missing value throws and the module type fails to
        /// initialize, so no request can be served.
        /// </summary>
        static PortalLoaderModule()
        {
            _defaultPortalName = ConfigurationManager.AppSettings[DefaultPortalConfigurationKey];

            if (String.IsNullOrEmpty(_defaultPortalName))
            {
                throw new ApplicationException("No default site configured");
            }

            _defaultSkinName = ConfigurationManager.AppSettings[DefaultSkinConfigurationKey];

            if (String.IsNullOrEmpty(_defaultSkinName))
            {
                throw new ApplicationException("No default skin configured.");
            }
            
            // Ensure we set the default portal properly
            UrlRewriter.DefaultPortalName = _defaultPortalName;

            // Load the default skin
            _WelriNo.DefaultSkin = SkinController.GetSkinByName(_defaultSkinName, true);
        }

        public void Init(HttpApplication context)
        {
           context.BeginRequest += new EventHandler(this.HttpApplication_BeginRequest);
        }

        public void Dispose()
        {
        }

        private void HttpApplication_BeginRequest(Object sender, EventArgs e)
        {
           HttpApplication app = (HttpApplication)sender;

           HttpContext context = app.Context;

           // Rewriting first turns friendly URLs into internal ones, so the page ID query value
           // read next is available.
           context.RewritePath(
               UrlRewriter.Instance.ConvertFriendlyToInternalRelativePath(
                context.Request.CurrentExecutionFilePath,
                context.Request.QueryString), true);

           // Now that we run on our internal friendlyUrls we need to look at the current url and compare it with the default portal set in web.config

           Portal currentPortal = null;

           // Get the PageID from the request - if it's provided
           String pageID = context.Request.QueryString[UrlRewriter.PageIDQueryStringKey];

           if (!String.IsNullOrEmpty(pageID))
           {
               // A non-numeric page ID throws here.
               Int32 pageIDToLoad = Int32.Parse(pageID);
               
               // We need to find the portal we need to load first
               currentPortal = PortalController.GetPortalByPageID(pageIDToLoad, true);

               // and then we search for the correct page
               currentPortal.CurrentPage = currentPortal.FindPageByID(pageIDToLoad);
           }
           else
           {
               // Without a page ID, the default portal's root page is served.
               currentPortal = PortalController.GetPortalByName(_defaultPortalName, true);
               currentPortal.CurrentPage = currentPortal.RootPage;
           }

           // Set the current portal for future reference
           _WelriNo.CurrentPortal = currentPortal;

           // We're now ready to load the membershipProvider
           System.Web.Security.Membership.Provider.ApplicationName = _WelriNo.CurrentPortal.Name;
        }
    }
}
