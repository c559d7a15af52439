namespace WelriNo.Core.Providers
{
    using WelriNo.Core.Security;
    using System.Web.Security;
    using System.Collections.Specialized;

    public class RoleProvider : SqlRoleProvider
    {
        /// <summary>
        /// Deletes a role (or optionally all roles) in the user store for the current application.
        /// </summary>
        /// <param name="roleName">The name of the role to delete.</param>
        /// <param name="throwOnPopulatedRole">If true, throw an exception if <paramref name="roleName"/> has one or more members and do not delete <paramref name="roleName"/>.</param>
        /// <returns>
        /// True if the role is successfully deleted; otherwise, false.
        /// </returns>
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            bool successfulDelete = false;
            // The administrator role can never be deleted; the call returns false instead of
            // throwing.
            if (roleName != WelriNo.Core.Security.Security.AdministratorRoleName)
            {
                successfulDelete = base.DeleteRole(roleName, throwOnPopulatedRole);
            };
            return successfulDelete;
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            // The administrator role is created as soon as the provider starts, so it always
            // exists once the provider is in use.
            EnsureRoleExists(WelriNo.Core.Security.Security.AdministratorRoleName);
        }

        private void EnsureRoleExists(string roleName)
        {
            if (!this.RoleExists(roleName))
            {
                // Created only when it is missing, so starting the provider again adds no
                // duplicate role.
                this.CreateRole(roleName);
            };
        }
    }
}
