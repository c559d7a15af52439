/*
 * Stores Web Parts personalization per portal page rather than per requested URL, and decides what
 * each user may personalize. Administrators get the shared-scope capability and start in shared
 * scope, and any authenticated user may modify state. Loading and saving are skipped when there is
 * no current page or the request carries a "ctl" query value.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI.WebControls.WebParts;
using WelriNo.Core.Security;
using WelriNo.FriendlyUrls;

namespace WelriNo.Core.Providers
{
    public class PersonalizationProvider : SqlPersonalizationProvider
    {
        public override IDictionary DetermineUserCapabilities(WebPartManager webPartManager)
        {
            // Each capability is added as both key and value. An anonymous non-administrator gets
            // an empty dictionary and so cannot personalize.
            HybridDictionary userCapabilities = new HybridDictionary();

            // if the user is an admin, give them the ability to enter
            // shared scope so that he can enter a layout for all users
            if (Security.Security.IsCurrentUserAdministrator)
            {
                userCapabilities.Add(
                    WebPartPersonalization.EnterSharedScopeUserCapability,
                    WebPartPersonalization.EnterSharedScopeUserCapability);
            }

            if (webPartManager.Page.Request.IsAuthenticated)
            {
                userCapabilities.Add(
                    WebPartPersonalization.ModifyStateUserCapability,
                    WebPartPersonalization.ModifyStateUserCapability);
            }

            return userCapabilities;
        }

        public override PersonalizationScope DetermineInitialScope(WebPartManager webPartManager, PersonalizationState loadedState)
        {
            // CanEnterSharedScope reflects the capability granted above, so only administrators
            // open in shared scope.
            if (webPartManager.Personalization.CanEnterSharedScope)
            {
                return PersonalizationScope.Shared;
            }

            return PersonalizationScope.User;
        }

        protected override void LoadPersonalizationBlobs(WebPartManager webPartManager, string path, string userName, ref byte[] sharedDataBlob, ref byte[] userDataBlob)
        {
            WelriNo.Schema.Page currentPage = _WelriNo.CurrentPortal.CurrentPage;

            // When skipped, the ref blobs are left as they were passed in, so nothing stored is
            // loaded.
            if (currentPage != null && HttpContext.Current.Request.QueryString["ctl"] == null)
            {
                // The incoming path is ignored, so all URLs that resolve to one page share its
                // personalization.
                string pagePath = CreatePagePath(currentPage);

                base.LoadPersonalizationBlobs(webPartManager, pagePath, userName, ref sharedDataBlob, ref userDataBlob);
            }
        }

        protected override void SavePersonalizationBlob(WebPartManager webPartManager, string path, string userName, byte[] dataBlob)
        {
            WelriNo.Schema.Page currentPage = _WelriNo.CurrentPortal.CurrentPage;

            if (currentPage != null && HttpContext.Current.Request.QueryString["ctl"] == null)
            {
                string pagePath = CreatePagePath(currentPage);

                base.SavePersonalizationBlob(webPartManager, pagePath, userName, dataBlob);
            }
        }

        public static string CreatePagePath(WelriNo.Schema.Page page)
        {
            // For a page whose ID is 42 this gives "/42/Default.aspx".
            return String.Format("/{0}/Default.aspx", page.ID);
        }
    }
}
