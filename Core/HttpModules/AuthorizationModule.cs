using System.Web;
using WelriNo.Core.Security;

namespace WelriNo.Core.HttpModules
{
    
    /// <summary>
    /// Checks read rights of the current portal on every page request and answers 403 when they are
    /// missing.
    /// </summary>
    public class AuthorizationModule : IHttpModule 
    {
        #region IHttpModule Implementation

        public void Init(HttpApplication context)
        {
            // Hooked to AuthorizeRequest so the check runs after authentication has identified the
            // user.
            context.AuthorizeRequest += new System.EventHandler(HttpApplication_AuthorizeRequest);
        }
        public void Dispose()
        {
        }

        #endregion

        #region Events Methods
        
        /// <summary>
        /// Only .aspx paths are checked, with case ignored, so other files pass, and requests
        /// marked SkipAuthorization pass too.
        /// </summary>
        private void HttpApplication_AuthorizeRequest(object sender, System.EventArgs e)
        {
            HttpApplication application = (HttpApplication)sender;
            HttpContext context = application.Context;

            // check if current request requires authorization check
            if (!context.SkipAuthorization 
              && context.Request.CurrentExecutionFilePath.EndsWith(".aspx", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // check permission for requested page
                if (!Core.Security.Security.AllowsRead(_WelriNo.CurrentPortal.SecurityToken))
                {
                    // do not reveal that such page exits but user does not have access
                    throw new HttpException(403, "Requested page is not found.");
                }
                
            }
        }

        #endregion

    }
}
