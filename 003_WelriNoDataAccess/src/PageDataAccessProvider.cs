using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for page storage; database-specific providers derive from it and share
	/// DataAccessProviderBase.
	/// </summary>
	public abstract class PageDataAccessProvider : DataAccessProviderBase
	{
		protected PageDataAccessProvider() {}
	}
}
