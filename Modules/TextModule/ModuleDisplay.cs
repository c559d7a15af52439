/*
 * Shows a module's stored text on a page and offers a single verb to edit it. On the first,
 * non-postback request the control reads its row by its own ID and builds a TextData from the
 * reader. It keeps the text in view state, so postbacks reuse it without another query. The verb
 * puts the ID in session and redirects to an action pane, where TextModuleEdit picks it up.
 * TextData is the row object shared with that edit panel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WelriNo.Core.UI;
using System.Collections.Generic;
using System.Web.UI.Design;
using WelriNo.Core.UI.Actions;
using WelriNo.Modules.TextModule.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Modules.TextModule.Verbs;
using WelriNo.Schema;


namespace WelriNo.Modules.TextModule
{
    [DefaultProperty("Text"),
    ToolboxData("<{0}:TextModule runat=server></{0}:TextModule>")]
    public class TextModuleControl : WebControl, IWebActionable
    {
        [Bindable(true),
        Category("Appearance"),
        DefaultValue("")]
        public string Text
        {
            get
            {
                // Unset view state reads as an empty string instead of null.
                String s = (String)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        public object WebBrowsableObject
        {
            get
            {
                return this;
            }
        }

        public WebPartVerbCollection Verbs
        {
            get
            {
                // A new collection is built on each access, wiring the verb's click to
                // ChangeTextVerb_Clicked.
                List<WebPartVerb> verbs = new List<WebPartVerb>();

                verbs.Add(
                    new ChangeTextVerb(
                        new WebPartEventHandler(ChangeTextVerb_Clicked)));

                return new WebPartVerbCollection(verbs);
            }
        }
        
        protected override void OnLoad(EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                TextModuleDataAccessProvider provider = DataAccessFactory.CreateProvider<TextModuleDataAccessProvider>();
                using (IDataReader dr = provider.GetText(ID))
                {
                    // Only the first row is used; with no row, Text keeps its previous value,
                    // which is empty on a fresh request.
                    if (dr.Read())
                    {
                        TextData data = (TextData)ObjectFactory.CreateFilledObject(typeof(TextData), dr, provider.ConstructorMap);
                        Text = data.Text;
                    }
                }
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Overriding Render skips WebControl's begin and end tags, so only the text itself is
            // written.
            output.Write(Text);
        }

        private void ChangeTextVerb_Clicked(object sender, WebPartEventArgs e)
        {
            // TextModuleEdit reads this session key to know which module's row to load and save.
            Context.Session["id"] = ID;
            ActionManager.RedirectToActionPane(new Guid("{02A9FDA8-3000-4aa1-8623-9B2DF5DB5DDE}"));
        }
    }

    /// <summary>
    /// Marked serializable because TextModuleEdit returns it from SaveControlState.
    /// </summary>
    [Serializable]
    public class TextData : BusinessObject
    {
        private string _moduleID;
        private string _text;
        private DateTime _changeDate;

        public string ModuleID
        {
            get
            {
                return _moduleID;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public DateTime ChangeDate
        {
            get
            {
                return _changeDate;
            }
            set
            {
                _changeDate = value;
            }
        }

        public TextData()
        {
        }

        public TextData(string moduleID, string text, DateTime changeDate, Guid timestamp)
            :
            base(timestamp)
        {
            _moduleID = moduleID;
            _text = text;
            _changeDate = changeDate;
        }
    }
}
