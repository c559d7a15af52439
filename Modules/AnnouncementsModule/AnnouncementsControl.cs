/*
 * Shows a module's announcements as a DataList whose items are built in code, and serves as its
 * own web part editor target and personalization source. On the first, non-postback load it reads
 * the rows stored under its ID through the announcement data provider, turns each into an
 * Announcement and binds the list. The item template reads Settings each time it builds an item,
 * so the date link and its format follow the values loaded by personalization or set by
 * AnnouncementEditorPart. The Add verb stores the control ID under the session key ctlID, which
 * AnnouncementsEdit reads as the module ID when it saves, then redirects to an action pane.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;
using WelriNo.Core.UI.Actions;
using WelriNo.Modules.AnnouncementsModule.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Modules.AnnouncementsModule.Verbs;

namespace WelriNo.Modules.AnnouncementsModule
{
    [
        ToolboxData("<{0}:WebCustomControl1 runat=server></{0}:WebCustomControl1>")
    ]
    public class AnnouncementsControl : DataList, IWebActionable, IWebEditable, IPersonalizable
    {
        private AnnouncementsTemplate _itemTemplate = null;
        private SeperatorTemplate _separatorTemplate = null;
        private List<Announcement> announcements = new List<Announcement>();
        private AnnouncementSettings _settings = null;
        /// <summary>
        /// No code here changes it, so IsDirty always reports true.
        /// </summary>
        private bool _isDirty = true;     
   
        /// <summary>
        /// Hidden from the property grid because AnnouncementEditorPart edits its fields. The
        /// getter creates defaults lazily so callers never get null, and the setter ignores null
        /// for the same reason.
        /// </summary>
        [WebBrowsable(false)]
        public AnnouncementSettings Settings 
        {
            get
            {
                if (_settings == null)
                {
                    _settings = new AnnouncementSettings();
                }
                
                return _settings;
            }
            set
            {            
                if (value != null)
                {
                    _settings = value;                  
                }
            }
        }
  
        #region IPersonalizable members
       
        bool IPersonalizable.IsDirty
        {
            get
            {
                return _isDirty;
            }
        }

        /// <summary>
        /// Restores the object that Save stored under the Settings key. With no entry, the current
        /// or lazily created defaults stay, and an entry of another type makes the cast throw.
        /// </summary>
        void IPersonalizable.Load(System.Web.UI.WebControls.WebParts.PersonalizationDictionary state)
        {
            System.Web.UI.WebControls.WebParts.PersonalizationEntry entry = state["Settings"];
            if (entry != null)
            {
                _settings = (AnnouncementSettings) entry.Value;
            }
        }

        /// <summary>
        /// Shared scope makes the settings apply to every user of the page. Reading Settings rather
        /// than the field guarantees a non-null value is saved.
        /// </summary>
        void IPersonalizable.Save(System.Web.UI.WebControls.WebParts.PersonalizationDictionary state)
        {
            state.Add("Settings", new System.Web.UI.WebControls.WebParts.PersonalizationEntry(Settings, System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared));
        }
        #endregion

        #region IActionable Members

        /// <summary>
        /// Returning the control itself lets AnnouncementEditorPart cast this value straight to
        /// AnnouncementsControl.
        /// </summary>
        public object WebBrowsableObject
        {
            get { return this; }
        }

        /// <summary>
        /// Builds a new collection on every read, holding one verb whose click runs
        /// AddVerb_Clicked.
        /// </summary>
        public System.Web.UI.WebControls.WebParts.WebPartVerbCollection Verbs
        {
            get
            {
                List<System.Web.UI.WebControls.WebParts.WebPartVerb> verbs = new List<System.Web.UI.WebControls.WebParts.WebPartVerb>();
                verbs.Add(new AddAnnouncementVerb(new System.Web.UI.WebControls.WebParts.WebPartEventHandler(AddVerb_Clicked)));
                return new System.Web.UI.WebControls.WebParts.WebPartVerbCollection(verbs);
            }
        }

        #endregion

        #region AnnouncementTemplates

        /// <summary>
        /// The setter ignores assignments, so items always use the AnnouncementsTemplate created on
        /// first read and reused for every item.
        /// </summary>
        public override ITemplate ItemTemplate
        {
            get
            {
                if (_itemTemplate == null)
                {
                    _itemTemplate = new AnnouncementsTemplate(this);
                }
                return _itemTemplate;
            }
            set
            {
            }
        }

        /// <summary>
        /// As with ItemTemplate, assignments are ignored and one SeperatorTemplate instance is
        /// reused.
        /// </summary>
        public override ITemplate SeparatorTemplate
        {
            get
            {
                if (_separatorTemplate == null)
                {
                    _separatorTemplate = new SeperatorTemplate();
                }
                return _separatorTemplate;
            }
            set
            {
            }
        }

        private class SeperatorTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                container.Controls.Add(new LiteralControl("<BR /><BR />"));
            }
        }

        /// <summary>
        /// Builds each data item's controls in code: an optional date link, the title and the body.
        /// Each control fills its text in its own DataBinding handler from the item's Announcement.
        /// </summary>
        private class AnnouncementsTemplate : ITemplate
        {
            private AnnouncementsControl _control = null;
            public AnnouncementsTemplate(AnnouncementsControl control)
            {
                _control = control;
            }

            #region ITemplate Members

            public void InstantiateIn(Control container)
            {
                //Create link button to display date
                LinkButton selectButton;
                // Settings are read as each item is created, so a changed ShowMessageDate affects
                // only items built afterwards.
                if (_control.Settings.ShowMessageDate)
                {
                    selectButton = new LinkButton();
                    // DataList handles a Select command from an item by making that item selected
                    // and raising SelectedIndexChanged.
                    selectButton.CommandName = "Select"; //sets the LinkButton command name
                    selectButton.DataBinding += new EventHandler(selectButton_DataBinding); //Bind the button text to the announcement date
                    container.Controls.Add(selectButton); //Add created button to container
                    container.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));
                }
                //Now create Label to display Title
                Label titleLabel = new Label();
                titleLabel.DataBinding += new EventHandler(titleLabel_DataBinding);
                container.Controls.Add(titleLabel);

                container.Controls.Add(new LiteralControl("<BR/>"));

                //Create label for Body text (description / article main part)
                Label bodyLabel = new Label();
                bodyLabel.DataBinding += new EventHandler(bodyLabel_DataBinding); //create ref to DataBiniding Event
                container.Controls.Add(bodyLabel); //Add label to container (table cell)
                container.Controls.Add(new LiteralControl("<BR/>"));
            }

            /// <summary>
            /// The handlers read a property by name from the DataListItem's DataItem, an
            /// Announcement bound in OnLoad, and HTML-encode it so markup in stored text shows as
            /// plain text.
            /// </summary>
            private void bodyLabel_DataBinding(object sender, EventArgs e)
            {
                Label targetLabel = (Label)sender;
                targetLabel.Text = HttpUtility.HtmlEncode((string)DataBinder.Eval(((DataListItem)targetLabel.NamingContainer).DataItem, "Text"));
            }

            private void titleLabel_DataBinding(object sender, EventArgs e)
            {
                Label targetLabel = (Label)sender;
                targetLabel.Text = HttpUtility.HtmlEncode((string)DataBinder.Eval(((DataListItem)targetLabel.NamingContainer).DataItem, "Title"));
            }

            /// <summary>
            /// The unboxing cast needs a non-null Date value. A format string that ToString rejects
            /// with FormatException falls back to the culture's short date pattern.
            /// </summary>
            private void selectButton_DataBinding(object sender, EventArgs e)
            {
                LinkButton targetButton = (LinkButton)sender;
                DateTime pDate = (DateTime)DataBinder.Eval(((DataListItem)targetButton.NamingContainer).DataItem, "Date");
                try
                {
                    targetButton.Text = HttpUtility.HtmlEncode(pDate.ToString(_control.Settings.DateFormat));
                }
                catch (FormatException)
                {
                    targetButton.Text = pDate.ToShortDateString();
                }
            } 

            #endregion
        }

        #endregion

        #region IWebEditable Members

        /// <summary>
        /// Gives the Web Parts editor a single AnnouncementEditorPart; its fixed ID keeps its state
        /// matched across postbacks.
        /// </summary>
        public System.Web.UI.WebControls.WebParts.EditorPartCollection CreateEditorParts()
        {
            AnnouncementEditorPart editorPart = new AnnouncementEditorPart();
            editorPart.ID = "AnnouncementsEditor";
            return new System.Web.UI.WebControls.WebParts.EditorPartCollection(new System.Web.UI.WebControls.WebParts.EditorPart[] { editorPart });
        }

        #endregion

        /// <summary>
        /// Queries only on the first request, so postbacks do not reread the database. The
        /// control's own ID is the module ID the rows are stored under.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                AnnouncementDataAccessProvider provider = DataAccessFactory.CreateProvider<AnnouncementDataAccessProvider>();
                List<Announcement> list = new List<Announcement>();
                // The using block disposes the reader after the last row, even if building an
                // object throws.
                using (IDataReader reader = provider.GetAnnouncements(ID))
                {
                    while (reader.Read())
                    {
                        // Each row becomes an Announcement through ObjectFactory, which receives
                        // the provider's ConstructorMap column list.
                        list.Add((Announcement)ObjectFactory.CreateFilledObject(typeof(Announcement), reader, provider.ConstructorMap));
                    }
                }
                DataSource = list;
                DataBind();
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Only header, footer and separator items are switched, so normal, alternating, selected
        /// and edit items all use ItemTemplate.
        /// </summary>
        protected override void InitializeItem(DataListItem item)
        {
            ITemplate myTemplate = ItemTemplate;
            switch (item.ItemType)
            {
                case ListItemType.Header:
                    myTemplate = HeaderTemplate;
                    break;
                case ListItemType.Footer:
                    myTemplate = FooterTemplate;
                    break;
                case ListItemType.Separator:
                    myTemplate = SeparatorTemplate;
                    break;
            }
            myTemplate.InstantiateIn(item);

            if (item.ItemIndex < (announcements.Count - 1))
            {
                SeparatorTemplate.InstantiateIn(item);
            }
        }

        /// <summary>
        /// Saves this control's ID in session so the action pane knows which module to add to, then
        /// redirects to the pane identified by the fixed Guid.
        /// </summary>
        private void AddVerb_Clicked(Object sender, System.Web.UI.WebControls.WebParts.WebPartEventArgs e)
        {
            Context.Session["ctlID"] = ID;
            ActionManager.RedirectToActionPane(new Guid("{228F1323-FDDE-4962-8A57-6D9AC6584EBA}"));
        
        }
    }
}
