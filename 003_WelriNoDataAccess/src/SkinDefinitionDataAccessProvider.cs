using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for skin definition storage; only derived database-specific providers can be
	/// instantiated.
	/// </summary>
	public abstract class SkinDefinitionDataAccessProvider : DataAccessProviderBase
	{
		protected SkinDefinitionDataAccessProvider() {}
	}
}
