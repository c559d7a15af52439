/*
 * Central security helpers: they read the administrator role name from app settings when the type
 * is first used, lazily build the configured security providers, and answer role and read/write
 * permission questions for the current HTTP user. Permission checks take a token ID, fetch the
 * token from the default provider, then walk its sorted rules until the first rule that matches
 * the user and sets the relevant flag decides. Reads default to allowed and writes to denied when
 * no token or matching rule exists.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Web;
using System.Web.Security;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using WelriNo.Core.Security.Configuration;
using SC = WelriNo.Schema;

namespace WelriNo.Core.Security
{
    public static class Security
    {
        #region Public static fields

        /// <summary>
        /// Assigned from configuration in the static constructor; being readonly, it is fixed for
        /// the life of the application domain.
        /// </summary>
        public static readonly string AdministratorRoleName = null;

        public static readonly string HostAccountName = "Host";

        #endregion

        #region Private static fields

        private static readonly string AdministratorRoleConfigurationKey 
                                                        = "AdministratorRoleName";

        private static SecurityProvider _provider = null;

        private static SecurityProviderCollection _providers = null;

        /// <summary>
        /// Set only after the providers are fully built, so a failed initialization is retried on
        /// the next Provider or Providers access.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// Used to protect the provider intantiation code, when requesting an 
        /// instance of the provder.
        /// </summary>
        private static object _lockObject = null;

        #endregion

        #region Constructor

        static Security()
        {
            _initialized = false;
            _lockObject = new object();

            // A missing or empty setting throws from the type initializer, so every later use of
            // this class fails with a TypeInitializationException.
            AdministratorRoleName = ConfigurationManager.AppSettings[AdministratorRoleConfigurationKey];

            if (string.IsNullOrEmpty(AdministratorRoleName))
            {
                throw new ApplicationException();
            }
        }

        #endregion

        #region Public static properties

        public static bool IsCurrentUserHost
        {
            get { return HttpContext.Current.User.Identity.Name == HostAccountName; }
        }

        public static bool IsCurrentUserAdministrator
        {
            get
            {
                // Checks the current user through the Roles provider; the host account counts as
                // administrator even without the role.
                bool result = Roles.IsUserInRole(AdministratorRoleName);

                if (!result)
                {
                    result = IsCurrentUserHost;
                }

                return result;
            }
        }

        /// <summary>
        /// Get instance of provider (object).
        /// </summary>
        public static SecurityProvider Provider
        {
            get
            {
                Initialize();
                return _provider;
            }
        }

        /// <summary>
        /// Get all available providers.
        /// </summary>
        public static SecurityProviderCollection Providers
        {
            get
            {
                Initialize();
                return _providers;
            }
        }

        #endregion

        #region Statics Methods

        public static bool IsUserInRoles(string[] allowedRoles)
        {
            bool result = false;

            // No listed roles means no restriction, so the result is true; otherwise one matching
            // role is enough.
            if (allowedRoles == null || allowedRoles.GetLength(0) == 0)
            {
                result = true;
            }
            else
            {
                foreach (string roleName in allowedRoles)
                {
                    if (Roles.IsUserInRole(roleName))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Always grant privledges if token is NULL?
        /// </summary>
        public static bool AllowsRead(Guid? tokenID)
        {
            bool result = true;

            // A null ID, Guid.Empty, or an ID for which the provider returns no token all leave
            // reading allowed.
            if (tokenID != null && tokenID != Guid.Empty)
            {
                SC.SecurityToken token = Provider.GetToken((Guid)tokenID);

                if (token != null)
                {
                    result = AllowsRead(token);
                }
            }

            return result;
        }

        public static bool AllowsRead(SC.SecurityToken token)
        {
            bool result = true;
            List<SC.SecurityRule> rules = token.Rules;
            // Sort puts the rules in the order of their own comparison, and the first matching
            // rule wins, so that order sets precedence; the list is sorted in place.
            rules.Sort();

            for (int i = 0; i < rules.Count; i++)
            {
                SC.SecurityRule rule = rules[i];

                // A rule matches when it names the user, "*" in users or roles, one of the user's
                // roles (a rule without roles names none), or "?" while the user is anonymous, and
                // it sets AllowRead.
                if (rule.AllowRead != null
                    && !((HttpContext.Current.User.Identity.IsAuthenticated == true || rule.UserNames.Contains("?") == false)
                    && rule.UserNames.Contains(HttpContext.Current.User.Identity.Name) == false
                    && rule.RoleNames.Contains("*") == false
                    && rule.UserNames.Contains("*") == false
                    && (rule.RoleNames.Count == 0 || IsUserInRoles(rule.RoleNames.ToArray()) == false)))
                {
                    // Example: if the first rule lists role Editors with AllowRead false and the
                    // user is an editor, the result is false whatever later rules say; with no
                    // matching rule the default true stands.
                    result = (bool)rule.AllowRead;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Never grant priviledges if token is NULL?
        /// </summary>
        public static bool AllowsWrite(Guid? tokenID)
        {
            bool result = false;

            // Same lookup as for reading, but a missing token leaves writing denied.
            if (tokenID != null && tokenID != Guid.Empty)
            {
                SC.SecurityToken token = Provider.GetToken((Guid)tokenID);

                if (token != null)
                {
                    result = AllowsWrite(token);
                }
            }

            return result;
        }

        public static bool AllowsWrite(SC.SecurityToken token)
        {
            bool result = false;
            List<SC.SecurityRule> rules = token.Rules;
            rules.Sort();

            for (int i = 0; i < rules.Count; i++)
            {
                SC.SecurityRule rule = rules[i];

                // A rule matches when the user is anonymous and "?" is listed, the user's name is
                // listed, "*" is in roles, or the user holds one of its roles; "*" in user names
                // alone does not match here, unlike the read check.
                if (rule.AllowWrite != null
                    && !((HttpContext.Current.User.Identity.IsAuthenticated == true || rule.UserNames.Contains("?") == false)
                    && rule.UserNames.Contains(HttpContext.Current.User.Identity.Name) == false
                    && rule.RoleNames.Contains("*") == false
                    && (rule.RoleNames.Count == 0 || IsUserInRoles(rule.RoleNames.ToArray()) == false)))
                {
                    result = (bool)rule.AllowWrite;
                    break;
                }
            }

            return result;
        }

        #endregion

        #region Static private methods

        /// <summary>
        /// Initialize all the providers specified in the configuration file.
        /// </summary>
        private static void Initialize()
        {
            // Double-checked locking: the outer test skips the lock once set up, and the inner
            // test stops a thread that waited on the lock from building the providers a second
            // time.
            if (!_initialized)
            {
                lock (_lockObject)
                {
                    if (!_initialized)
                    {
                        SecuritySection config = (SecuritySection)ConfigurationManager.GetSection("security");

                        // Throws when the security section lacks a default provider name or any
                        // provider entries.
                        if (config.DefaultProvider == null || config.Providers == null
                            || config.Providers.Count == 0)
                        {
                            throw new ApplicationException();
                        }

                        _providers = new SecurityProviderCollection();
                        ProvidersHelper.InstantiateProviders(
                                    config.Providers, _providers, typeof(SecurityProvider));
                        // Looks up the default provider by name among the built providers; a null
                        // result throws below.
                        _provider = _providers[config.DefaultProvider];

                        if (_provider == null)
                        {
                            throw new ApplicationException();
                        }
                        
                        _initialized = true;
                    }
                }
            }
        }

        #endregion
    }
}
