/*
 * Renders a div holding an optional styled header label and one styled hyperlink per Action from a
 * bound sequence, with line breaks or non-breaking spaces between the links. DataBind builds the
 * links from DataSource and saves their count in view state under "NrRecords". CreateChildControls
 * runs on later requests that do not bind. It rebuilds the same number of empty hyperlinks so
 * their restored view state has controls to go into. HeaderText and RepeatDirection live in view
 * state, while the two styles are created on first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using WelriNo.Core.Controls.Design;
using WelriNo.Core.UI.Actions;

namespace WelriNo.Core.Controls
{
    [
    ToolboxData("<{0}:ActionList runat=server></{0}:ActionList>"), 
    Designer(typeof(ActionListDesigner)), 
    ParseChildren(true), 
    PersistChildren(false)
    ]

    public class ActionList : WebControl
    {
        /// <summary>
        /// Held in memory for the current request only, not in view state.
        /// </summary>
        private Object _dataSource = null;
        private Style _itemStyle = null;
        private Style _headerStyle = null;

        [
        Category("Data"), 
        Bindable(true), 
        DefaultValue(null), 
        Description("The data source"), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]

        public virtual Object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // Null clears the source. Any other value that is not enumerable as Action, such
                // as a plain ArrayList, throws ArgumentException before it is stored.
                if (value != null && !(value is IEnumerable<WelriNo.Core.UI.Actions.Action>)) { throw new ArgumentException(); }
                _dataSource = value;
            }
        }

        [
        Category("Appearance"), 
        DefaultValue(""), 
        Description("The text to display in the header of the list.")
        ]

        public String HeaderText
        {
            get
            {
                String s = (String)ViewState["HeaderText"];
                return (s == null) ? String.Empty : s;
            }

            set
            {
                ViewState["HeaderText"] = value;
            }
        }

        [
        Category("Appearance"), 
        DefaultValue(RepeatDirection.Vertical), 
        Description("The direction to repeat items in.")
        ]

        public RepeatDirection RepeatDirection
        {
            get
            {
                // Falls back to Vertical when nothing was stored, matching the DefaultValue
                // attribute.
                RepeatDirection repeatDirection = RepeatDirection.Vertical;
                Object repeatDirectionTest = ViewState["RepeatDirection"];

                if (repeatDirectionTest != null)
                    repeatDirection = (RepeatDirection)repeatDirectionTest;

                return repeatDirection;
            }

            set
            {
                ViewState["RepeatDirection"] = value;
            }
        }

        [
        Category("Style"), 
        PersistenceMode(PersistenceMode.InnerProperty), 
        NotifyParentProperty(true), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
        Description("The style to apply to items.")
        ]

        public Style ItemStyle
        {
            get
            {
                // Created on first access. If the control is already tracking view state, the new
                // style starts tracking too, so settings applied afterwards are marked for saving.
                if (_itemStyle == null)
                {
                    _itemStyle = new Style();

                    if (IsTrackingViewState)
                        ((IStateManager)_itemStyle).TrackViewState();
                }

                return _itemStyle;
            }
        }

        [
        Category("Style"), 
        PersistenceMode(PersistenceMode.InnerProperty), 
        NotifyParentProperty(true), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
        Description("The style to apply to the header.")
        ]

        public Style HeaderStyle
        {
            get
            {
                if (_headerStyle == null)
                {
                    _headerStyle = new Style();

                    if (IsTrackingViewState)
                        ((IStateManager)_headerStyle).TrackViewState();
                }

                return _headerStyle;
            }
        }

        public override void DataBind()
        {
            // Raises the DataBinding event through the base handler before rebuilding from
            // scratch.
            base.OnDataBinding(EventArgs.Empty);

            // Drop existing controls
            Controls.Clear();
            // Old child state is discarded and tracking is started so the freshly built links
            // record their bound text and URLs in view state.
            ClearChildViewState();
            TrackViewState();

            CreateControlHierarchy(true);
            // Marking the children as created stops EnsureChildControls from calling
            // CreateChildControls, which would replace the bound links with empty ones.
            ChildControlsCreated = true;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();

            // Rebuilds from the saved count only; the links' text and URLs come back from their
            // own view state.
            CreateControlHierarchy(false);
        }

        protected virtual void CreateControlHierarchy(Boolean useDataSource)
        {
            if (!String.IsNullOrEmpty(HeaderText))
            {
                Label l = new Label();
                l.Text = HeaderText;
                l.ApplyStyle(HeaderStyle);
                
                Controls.Add(l);
                Controls.Add(new LiteralControl("<BR/>"));
            }

            IEnumerable<WelriNo.Core.UI.Actions.Action> dataSource = null;
            Int32 numRecords = 0;

            if (useDataSource)
            {
                dataSource = GetDataSource();
            }
            else
            {
                // For runtime visualization, use the number of Actions we saved
                Object savedNumRecordsTest = ViewState["NrRecords"];
                Int32 savedNumRecords = (savedNumRecordsTest == null) ? 0 : (Int32)savedNumRecordsTest;

                // The array of nulls only sets how many times the loop runs. Items are never
                // dereferenced, because text is set only when binding. A saved count of 3 yields
                // three empty hyperlinks.
                dataSource = new WelriNo.Core.UI.Actions.Action[savedNumRecords];
            }

            // GetDataSource returns null when no source is set, giving no links and a saved count
            // of zero.
            if (dataSource != null)
            {
                foreach (WelriNo.Core.UI.Actions.Action item in dataSource)
                {
                    ++numRecords;

                    HyperLink h = new HyperLink();
                    h.ApplyStyle(ItemStyle);
                    Controls.Add(h);

                    if (useDataSource)
                    {
                        h.Text = item.FriendlyName;
                        h.NavigateUrl = item.ClientHyperlink;
                    }

                    // A separator follows every link, including the last one.
                    if (RepeatDirection == RepeatDirection.Vertical)
                    {
                        Controls.Add(new LiteralControl("<BR/>"));
                    }
                    else
                    {
                        Controls.Add(new LiteralControl("&nbsp;"));
                    }
                }
            }

            // Save the number of Actions, for rendering purposes
            if (useDataSource)
            {
                // Binding four actions stores 4, so a later postback recreates four links.
                ViewState["NrRecords"] = numRecords;
            }
        }

        protected virtual IEnumerable<WelriNo.Core.UI.Actions.Action> GetDataSource()
        {
           // The as-cast yields null when DataSource is null.
           return _dataSource as IEnumerable<WelriNo.Core.UI.Actions.Action>;
        }
    }
}
