using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.Security;
using WelriNo.Core.Security;


namespace WelriNo.Core.Providers
{
    /// <summary>
    /// Keeps a second, root instance so the host account is handled outside the per-portal
    /// application name.
    /// </summary>
    public class MembershipProvider : SqlMembershipProvider
    {
        // Using singleton pattern here because we need the base class for all sites - something that unfortunately can't be done during our standard load order
        private static MembershipProvider _rootMembershipProvider = null;

        /// <summary>
        /// Requires Initialize to have run first, since the root provider is null until then.
        /// </summary>
        public static void EnsureHostAccount()
        {            
            // Verify that we have a host-account
            if (_rootMembershipProvider.GetUser(Security.Security.HostAccountName, false) == null)
            {
                // Create it
                MembershipCreateStatus createStatus;
                _rootMembershipProvider.CreateUser(Security.Security.HostAccountName, ConfigurationManager.AppSettings["HostAccountPassword"], "host@localhost.com", "question", "answer", true, Guid.NewGuid(), out createStatus);
                if (createStatus != MembershipCreateStatus.Success)
                {
                    throw new MembershipCreateUserException(createStatus);
                }
            }
        }
        
        /// <summary>
        /// Kept for the current request, so that concurrent requests for different portals each
        /// validate against their own portal's application.
        /// </summary>
        public override String ApplicationName
        {
            get { return HttpContext.Current != null && HttpContext.Current.Items[this] != null ? (String)HttpContext.Current.Items[this] : base.ApplicationName; }
            set { if (HttpContext.Current != null) HttpContext.Current.Items[this] = value; else base.ApplicationName = value; }
        }

        public override void Initialize(String name, NameValueCollection config)
        {
            // Set a place to add host use later - after we init it through the base
            _rootMembershipProvider = new MembershipProvider();
            // The root instance gets a copy of the config, so base initialization of either
            // instance cannot change the other's settings.
            _rootMembershipProvider.InitializeInternal(name, new NameValueCollection(config));

            base.Initialize(name, config);
        }

        /// <summary>
        /// The host account validates against the root provider; other users go through the
        /// per-portal provider.
        /// </summary>
        public override Boolean ValidateUser(String username, String password)
        {
            if (username == Security.Security.HostAccountName)
            {
                return _rootMembershipProvider.ValidateInternal(username, password);
            }
            else
            {
                return base.ValidateUser(username, password);
            }
        }

        /// <summary>
        /// Password changes for the host account go through the root provider, as validation does.
        /// </summary>
        public override Boolean ChangePassword(String username, String oldPassword, String newPassword)
        {
            if (username == Security.Security.HostAccountName)
            {
                return _rootMembershipProvider.ChangePasswordInternal(username, oldPassword, newPassword);
            }
            else
            {
                return base.ChangePassword(username, oldPassword, newPassword);
            }
        }

        internal Boolean ValidateInternal(String username, String password)
        {
            return base.ValidateUser(username, password);
        }        
        
       internal void InitializeInternal(String name, NameValueCollection config)
        {
            base.Initialize(name, config);
        }

        internal Boolean ChangePasswordInternal(String username, String oldPassword, String newPassword)
        {
            return base.ChangePassword(username, oldPassword, newPassword);
        }
     }
}
