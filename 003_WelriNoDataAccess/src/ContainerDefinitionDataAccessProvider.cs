using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for container definition storage; only derived database-specific providers can
	/// be instantiated.
	/// </summary>
	public abstract class ContainerDefinitionDataAccessProvider : DataAccessProviderBase
	{
		protected ContainerDefinitionDataAccessProvider() {}
	}
}
