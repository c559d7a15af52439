using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for portal storage; database-specific providers derive from it and share
	/// DataAccessProviderBase.
	/// </summary>
	public abstract class PortalDataAccessProvider : DataAccessProviderBase
	{
		protected PortalDataAccessProvider() {}
	}
}
