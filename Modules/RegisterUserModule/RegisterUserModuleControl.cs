namespace WelriNo.Modules.RegisterUserModule
{
    using System.Web.UI.WebControls;
	using System.Web.Security;
    /// <summary>
    /// Wizard control that lets a visitor register a new user account.
    /// </summary>
    public class RegisterUserModuleControl : CreateUserWizard
	{
		/// <summary>
		/// constructor
		/// </summary>
		public RegisterUserModuleControl()
		{

        }
    }
}
