/*
 * Gives the controllers one place to obtain each data access provider they use, through typed
 * calls to DataAccessFactory.CreateProvider.
 */
using WelriNo.DataAccess;
using WelriNo.DataUtils;

namespace WelriNo.Process
{
	internal static class ControllerUtils
	{
		/// <summary>
		/// Each getter calls CreateProvider again on every access and caches nothing here, so code
		/// such as CreateActionPanelInternal asks the factory again for every row it builds.
		/// </summary>
		public static PortalDataAccessProvider PortalProvider
		{
			get { return DataAccessFactory.CreateProvider<PortalDataAccessProvider>(); }
		}

		public static ContainerDefinitionDataAccessProvider ContainerDefinitionProvider
		{
			get { return DataAccessFactory.CreateProvider<ContainerDefinitionDataAccessProvider>(); }
		}

		public static ModuleDefinitionDataAccessProvider ModuleDefinitionProvider
		{
			get { return DataAccessFactory.CreateProvider<ModuleDefinitionDataAccessProvider>(); }
		}

		public static PageDataAccessProvider PageProvider
		{
			get { return DataAccessFactory.CreateProvider<PageDataAccessProvider>(); }
		}

		public static SkinDefinitionDataAccessProvider SkinDefinitionProvider
		{
			get { return DataAccessFactory.CreateProvider<SkinDefinitionDataAccessProvider>(); }
		}

		public static ActionPanelDataAccessProvider ActionPanelProvider
		{
			get { return DataAccessFactory.CreateProvider<ActionPanelDataAccessProvider>(); }
		}
	}
}
