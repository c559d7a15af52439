using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for file resource storage; only derived database-specific providers can be
	/// instantiated.
	/// </summary>
	public abstract class FileResourceDataAccessProvider : DataAccessProviderBase
	{
		protected FileResourceDataAccessProvider() {}
	}
}
