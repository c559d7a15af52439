using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for action panel storage; only derived database-specific providers can be
	/// instantiated.
	/// </summary>
	public abstract class ActionPanelDataAccessProvider : DataAccessProviderBase
	{
		protected ActionPanelDataAccessProvider() {}
	}
}
