/*
 * Web-parts tool zone that shows at most one action panel, picked by the "ctl" query-string GUID,
 * together with OK, Apply and Close verbs. The panel is built lazily through ActionPanels, checked
 * against the user's rights, wrapped as an ActionPanelControl, and placed among the child controls
 * during load. Verb buttons post back to this zone with the verb's ID, and RaisePostBackEvent maps
 * that to applying changes, closing, or both; closing redirects to the current or root page. The
 * three verbs keep their own view state, saved alongside the zone's in a four-slot array.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using WelriNo.FriendlyUrls;
using WelriNo.Process;
using WelriNo.Schema;

namespace WelriNo.Core.UI.Actions
{
    public class ActionZone : ToolZone
    {
        private ModuleVerb _okVerb = null;
        private ModuleVerb _applyVerb = null;
        private ModuleVerb _closeVerb = null;
        private List<ActionPanelControl> _actionPanels = null;

        /// <summary>
        /// The verb is created on first use, and if the zone already tracks view state the new verb
        /// starts tracking too, so later changes to it are saved. Validate makes its button run the
        /// "ActionPanel" validation group.
        /// </summary>
        public WebPartVerb OkVerb
        {
            get
            {
                if (_okVerb == null)
                {
                    _okVerb = new Verbs.OkVerb();
                    _okVerb.Validate = true;
                    if (IsTrackingViewState)
                        ((IStateManager)_okVerb).TrackViewState();
                }
                return _okVerb;
            }
        }

        /// <summary>
        /// Created lazily like OkVerb and likewise marked to validate before posting back.
        /// </summary>
        public WebPartVerb ApplyVerb
        {
            get
            {
                if (_applyVerb == null)
                {
                    _applyVerb = new Verbs.ApplyVerb();
                    _applyVerb.Validate = true;
                    if (IsTrackingViewState)
                        ((IStateManager)_applyVerb).TrackViewState();
                }
                return _applyVerb;
            }
        }

        /// <summary>
        /// Created lazily like the other verbs but without validation, so closing is not blocked by
        /// invalid input.
        /// </summary>
        public WebPartVerb CloseVerb
        {
            get
            {
                if (_closeVerb == null)
                {
                    _closeVerb = new Verbs.CloseVerb();
                    if (IsTrackingViewState)
                        ((IStateManager)_closeVerb).TrackViewState();
                }
                return _closeVerb;
            }
        }


        /// <summary>
        /// Filled once per zone instance from CreateActionPanels; later reads reuse the same list.
        /// </summary>
        public List<ActionPanelControl> ActionPanels
        {
            get
            {
                if (_actionPanels == null)
                    _actionPanels = CreateActionPanels();
                return _actionPanels;
            }
        }


        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();

                return base.Controls;
            }
        }


        public ActionZone() : base(ModuleManager.ActionDisplayMode) { }

        protected WebPart WebPartToEdit
        {
            get 
            {
                if (WebPartManager != null)
                {
                    return WebPartManager.SelectedWebPart;
                }
                else
                    return null;
            }
        }

        protected override bool Display { get { return true; } }

        /// <summary>
        /// Building the panel during load puts it in the control tree before postback events are
        /// raised, so ApplyChanges sees the posted values.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            EnsureChildControls();

            base.OnLoad(e);
        }

        
        /// <summary>
        /// Falls back from the current page to the root page; when neither exists, the friendly
        /// path is built with a null page ID.
        /// </summary>
        protected override void Close()
        {
            
            int? currentPageID = null;
            if (_WelriNo.CurrentPortal.CurrentPage != null)
                currentPageID = _WelriNo.CurrentPortal.CurrentPage.ID;
            else if (_WelriNo.CurrentPortal.RootPage != null)
                currentPageID = _WelriNo.CurrentPortal.RootPage.ID;

   
            Page.Response.Redirect(UrlRewriter.Instance.CreateFriendlyRelativePath(_WelriNo.CurrentPortal.Name, currentPageID));
        }

        /// <summary>
        /// Returns an empty list when "ctl" is absent or empty, when no panel record matches, when
        /// the user is neither an administrator nor allowed to write the panel's token, or when the
        /// control cannot be loaded. A non-empty value that is not a GUID makes the Guid
        /// constructor throw.
        /// </summary>
        protected virtual List<ActionPanelControl> CreateActionPanels()
        {
            List<ActionPanelControl> actionPanels = new List<ActionPanelControl>();

            string requestedPanel = Page.Request.QueryString["ctl"];

            if (!string.IsNullOrEmpty(requestedPanel))
            {
                Guid panelID = new Guid(requestedPanel);

                ActionPanel panel = ActionPanelController.GetActionPanel(panelID,_WelriNo.CurrentPortal.Name);

                if (panel != null && (WelriNo.Core.Security.Security.IsCurrentUserAdministrator || WelriNo.Core.Security.Security.AllowsWrite(panel.SecurityToken)))
                {
                    Control panelToLoad = LoadPanel(panel);

                    if (panelToLoad != null)
                    {
                        ActionPanelControl ctl = ActionManager.CreatePanelControl(panelToLoad);
                        ctl.ID = "panelControl";

                        actionPanels.Add(ctl);
                        // SyncChanges runs once, right after the panel is created and before it is
                        // added to the zone's controls.
                        ctl.SyncChanges();
                    }
                }
            }

            return actionPanels;
        }

        /// <summary>
        /// A TypeName ending in ".ascx" is loaded as a user-control path. Anything else is resolved
        /// with Type.GetType, and an unresolved name yields null rather than a control.
        /// </summary>
        private Control LoadPanel(ActionPanel panel)
        {
            Control panelToLoad = null;

            if (panel.TypeName.EndsWith(".ascx"))
            {
                panelToLoad = Page.LoadControl(panel.TypeName);
            }
            else
            {
                Type panelType = Type.GetType(panel.TypeName);
                if (panelType != null)
                    panelToLoad = (Control)Activator.CreateInstance(panelType);
            }
            return panelToLoad;
        }

        /// <summary>
        /// Existing children are cleared first, so a rebuild never adds the panel twice.
        /// </summary>
        protected override void CreateChildControls()
        {
            ControlCollection controls = Controls;

            controls.Clear();

            foreach (ActionPanelControl panel in ActionPanels)
            {
                controls.Add(panel);
            }

            ChildControlsCreated = true;
        }

        /// <summary>
        /// Verb IDs are compared ignoring case, and a hidden or disabled verb does nothing. OK runs
        /// the same apply step as Apply and closes only when that step succeeds, so failed
        /// validation or a panel rejecting its changes keeps the user on the panel. Any other
        /// argument goes to the base zone.
        /// </summary>
        protected override void RaisePostBackEvent(string eventArgument)
        {

            if (string.Equals(eventArgument, ApplyVerb.ID, StringComparison.InvariantCultureIgnoreCase))
            {
                if (ApplyVerb.Visible && ApplyVerb.Enabled)
                {
                    ApplyAndSyncChanges();
                }
            }
            else if (string.Equals(eventArgument, CloseVerb.ID, StringComparison.InvariantCultureIgnoreCase))
            {
                if (CloseVerb.Visible && CloseVerb.Enabled)
                {
                    Close();
                }
            }
            else if (string.Equals(eventArgument, OkVerb.ID, StringComparison.InvariantCultureIgnoreCase))
            {
                if (!OkVerb.Visible || !OkVerb.Enabled)
                    return;
                if (!ApplyAndSyncChanges())
                    return;

                Close();

            }
            else
            {
                base.RaisePostBackEvent(eventArgument);
            }
        }

        /// <summary>
        /// Expects exactly the four slots written by SaveViewState: the zone's own state, then OK,
        /// Apply and Close. A null slot means that verb had nothing saved, and it is left as it is.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            if (state.Length != 4)
            {
                throw new ArgumentException("Illegal viewstate size");
            }

            base.LoadViewState(state[0]);

            if (state[1] != null)
                ((IStateManager)OkVerb).LoadViewState(state[1]);

            if (state[2] != null)
                ((IStateManager)ApplyVerb).LoadViewState(state[2]);

            if (state[3] != null)
                ((IStateManager)CloseVerb).LoadViewState(state[3]);

        }

        /// <summary>
        /// A verb that was never created saves null, which LoadViewState skips.
        /// </summary>
        protected override object SaveViewState()
        {
            object[] state = new object[4];

            state[0] = base.SaveViewState();
            state[1] = _okVerb != null ? ((IStateManager)_okVerb).SaveViewState() : null;
            state[2] = _applyVerb != null ? ((IStateManager)_applyVerb).SaveViewState() : null;
            state[3] = _closeVerb != null ? ((IStateManager)_closeVerb).SaveViewState() : null;

            return state;
        }

        /// <summary>
        /// Verbs created before tracking began start tracking here; those created later start
        /// tracking in their getters.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();

            if (_okVerb != null)
                ((IStateManager)_okVerb).TrackViewState();

            if (_applyVerb != null)
                ((IStateManager)_applyVerb).TrackViewState();

            if (_closeVerb != null)
                ((IStateManager)_closeVerb).TrackViewState();

        }

        /// <summary>
        /// VerifyRenderingInServerForm throws unless the zone sits inside a server form, which its
        /// postback buttons need.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (Page != null)
                Page.VerifyRenderingInServerForm(this);

            base.Render(writer);
        }

        protected override void RenderHeader(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// Each panel is drawn inside a fieldset whose legend is the panel's PanelName.
        /// </summary>
        protected override void RenderBody(HtmlTextWriter writer)
        {
            if (HasControls())
            {
                foreach (ActionPanelControl panel in ActionPanels)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Fieldset);
                    writer.RenderBeginTag(HtmlTextWriterTag.Legend);
                    writer.Write(panel.PanelName);
                    writer.RenderEndTag();

                    panel.RenderControl(writer);

                    writer.RenderEndTag();
                }
            }
        }

        /// <summary>
        /// OK and Apply appear only when a panel is loaded, while Close can appear without one.
        /// Visible verbs are separated by a non-breaking space, e.g.
        /// "OK&amp;nbsp;Apply&amp;nbsp;Close".
        /// </summary>
        protected override void RenderVerbs(HtmlTextWriter writer)
        {
            List<WebPartVerb> contributedVerbs = new List<WebPartVerb>();
            int i;

            if (ActionPanels.Count > 0)
            {
                if (OkVerb.Visible)
                    contributedVerbs.Add(OkVerb);

                if (ApplyVerb.Visible)
                    contributedVerbs.Add(ApplyVerb);

            }

            if (CloseVerb.Visible)
                contributedVerbs.Add(CloseVerb);

            if (contributedVerbs.Count > 0)
            {
                RenderVerb(writer, contributedVerbs[0]);
                for (i = 1; i < contributedVerbs.Count; ++i)
                {
                    writer.Write("&nbsp;");
                    RenderVerb(writer, contributedVerbs[i]);
                }
            }
        }

        /// <summary>
        /// The cast to ModuleVerb holds for the three verbs this zone creates. The button posts
        /// back to this zone with the verb's ID as its argument, and it is rendered directly rather
        /// than added to Controls; setting Page lets it build its postback script.
        /// </summary>
        protected override void RenderVerb(HtmlTextWriter writer, WebPartVerb verb)
        {
            string eventArgument = ((ModuleVerb)verb).ID;
            IButtonControl button;
            if (VerbButtonType == ButtonType.Button)
            {
                button = new ModuleVerbButton(this, eventArgument, ((ModuleVerb) verb).Validate);
            }
            else
            {
                button = new ModuleVerbLinkButton(this, eventArgument, ((ModuleVerb) verb).Validate);
            }
            button.Text = verb.Text;
            WebControl buttonAsWebControl = (WebControl)button;
            buttonAsWebControl.ApplyStyle(VerbStyle);
            buttonAsWebControl.ToolTip = verb.Description;
            buttonAsWebControl.Enabled = verb.Enabled;
            buttonAsWebControl.Page = Page;
            buttonAsWebControl.RenderControl(writer);
        }

        /// <summary>
        /// Only the "ActionPanel" group is validated. The &amp;= does not short-circuit, so every
        /// panel's ApplyChanges runs even after one returns false, and the result is true only when
        /// validation and all panels succeed.
        /// </summary>
        private bool ApplyAndSyncChanges()
        {
            EnsureChildControls();

            Page.Validate("ActionPanel");

            bool allValid = Page.IsValid;

            if (allValid)
            {
                foreach (ActionPanelControl panel in ActionPanels)
                {
                    allValid &= panel.ApplyChanges();
                }

            }

            return allValid;
        }
    }
}
