/*
 * Reads action panels from the action panel provider and turns each data row into an ActionPanel
 * through ObjectFactory, either all panels for a scope and portal or one panel by ID. Each reader
 * is disposed by its using block before the result is returned.
 */
using System.Collections.Generic;
using System.Data;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Schema;

namespace WelriNo.Process
{
	public static class ActionPanelController
	{
		public static List<ActionPanel> GetActionPanelsByScope(string scope, string portalName)
		{
			List<ActionPanel> retList = new List<ActionPanel>();
			using (IDataReader reader = ControllerUtils.ActionPanelProvider.GetActionPanelsByScope(scope, portalName))
			{
				while (reader.Read())
				{
					retList.Add(CreateActionPanelInternal(reader));
				}
			}
			return retList;
		}

		public static ActionPanel GetActionPanel(System.Guid panelID, string portalName)
		{
			ActionPanel retVal = null;

			using (IDataReader reader = ControllerUtils.ActionPanelProvider.GetActionPanel(panelID, portalName))
			{
				// Only the first row is read; when none comes back the method returns null.
				if (reader.Read())
				{
					retVal = CreateActionPanelInternal(reader);
				}
			}
			return retVal;
		}

		private static ActionPanel CreateActionPanelInternal(IDataReader reader)
		{
			return (ActionPanel)ObjectFactory.CreateFilledObject(typeof (ActionPanel), reader, ControllerUtils.ActionPanelProvider.ConstructorMap);
		}
	}
}
