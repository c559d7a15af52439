/*
 * Gathers the actions available for a scope from two sources, stored action panels for the current
 * portal and registered IActionProvider objects, binds each one to the page, and then drops those
 * the current user may not run. It also handles postbacks naming a "scope:id" pair by rebuilding
 * that scope's list and invoking the matching postback actions. It redirects to an action pane
 * through a friendly URL carrying the pane ID under "ctl", the key ActionZone reads to load its
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

using WelriNo.FriendlyUrls;
using WelriNo.Process;
using WelriNo.Schema;


namespace WelriNo.Core.UI.Actions
{
    public class ActionManager : Control, IPostBackEventHandler
    {
        private List<IActionProvider> _providers = null;

        /// <summary>
        /// Created on first access, so RegisterProvider and GetActions never see a null list.
        /// </summary>
        public List<IActionProvider> Providers
        {
            get
            {
                if (_providers == null)
                    _providers = new List<IActionProvider>();
                return _providers;
            }
        }

        public List<Action> GetActions(ActionScope scope)
        {
            List<Action> actions = new List<Action>();

            List<ActionPanel> actionPanels = ActionPanelController.GetActionPanelsByScope(scope.ToString(), _WelriNo.CurrentPortal.Name);

            foreach (ActionPanel actionPanel in actionPanels)
            {
                Action action = new ActionPanelAction(actionPanel.ID, actionPanel.FriendlyName, scope);
                action.SecurityToken = actionPanel.SecurityToken;
                action.Tag = actionPanel.Tag;
                action.SetPage(this.Page);
                actions.Add(action);
                
            }

            // Provider actions are included only when their scope matches the requested one
            // exactly.
            foreach (IActionProvider provider in Providers)
            {
                foreach (Action action in provider.Actions)
                {
                    if (action.Scope == scope)
                    {
                        action.SetPage(this.Page);
                        actions.Add(action);
                    }

                }
            }

            FilterActions(actions);

            return actions;
        }

        /// <summary>
        /// Walking the list from the end keeps the indexes valid after RemoveAt. An action survives
        /// only if the user is an administrator or has write access to its token, and, when no
        /// current page is set, only if its scope is Root. For instance, with no current page a
        /// non-Root action is removed even for an administrator.
        /// </summary>
        public void FilterActions(List<Action> actions)
        {
            // filter on security
            for (int i = actions.Count - 1; i >= 0; i--)
            {
                if (!(WelriNo.Core.Security.Security.IsCurrentUserAdministrator || WelriNo.Core.Security.Security.AllowsWrite(actions[i].SecurityToken)))
                {
                    actions.RemoveAt(i);
                }
                // Only root actions when browsing the root level (no page defined)
                else if ((actions[i].Scope == ActionScope.Root) || (_WelriNo.CurrentPortal.CurrentPage != null ))
                {}
                else
                {
                    actions.RemoveAt(i);
                }
            }
        }



        /// <summary>
        /// Controls that already are an ActionPanelControl are returned as they are; any other
        /// control is wrapped in a GenericActionPanel.
        /// </summary>
        public static ActionPanelControl CreatePanelControl(Control control)
        {
            ActionPanelControl panelControl = control as ActionPanelControl;

            if (panelControl == null)
            {
                panelControl = new GenericActionPanel(control);
            }

            return panelControl;
        }

        public static void RedirectToActionPane(Action action)
        {
            RedirectToActionPane(action.ActionID);
        }

        public static void RedirectToActionPane(Guid paneID)
        {
            HttpContext.Current.Response.Redirect(UrlRewriter.Instance.CreateFriendlyRelativePath(_WelriNo.CurrentPortal.Name, _WelriNo.CurrentPortal.CurrentPage.ID, "ctl", paneID));
        }

        public void RegisterProvider(IActionProvider provider)
        {
            Providers.Add(provider);
        }

        #region IPostBackEventHandler Members

        /// <summary>
        /// eventArgument must be "Scope:guid", with the scope given as an ActionScope name; a
        /// missing part, a bad GUID or an unknown name throws. The list is rebuilt with GetActions,
        /// so only actions that still pass FilterActions can run.
        /// </summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            string[] tokens = eventArgument.Split(new char[] { ':' });            
            Guid actionId = new Guid(tokens[1]);
            ActionScope scope = (ActionScope)Enum.Parse(typeof(ActionScope), tokens[0]);
            foreach (Action action in this.GetActions(scope))
            {
                if ((action.ActionID == actionId) && (action is PostbackAction))
                {
                    ((PostbackAction)action).Handler(this, new WebPartEventArgs(null));
                }
            }
        }

        #endregion
    }
}
