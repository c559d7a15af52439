/*
 * Edits a module's text in a multiline text box shown as an action panel. SyncChanges loads the
 * row for the module ID that TextModuleControl left in session and remembers it in _data. Control
 * state carries _data across postbacks. ApplyChanges then inserts when no row was found and
 * updates otherwise, writing the box's current text.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.Design;
using WelriNo.Core.UI.Actions;
using WelriNo.Modules.TextModule.DataAccess;
using WelriNo.DataUtils;
using System.Data;

namespace WelriNo.Modules.TextModule
{
    [DefaultProperty("Text"),
    ToolboxData("<{0}:TextModuleEdit runat=server></{0}:TextModuleEdit>")]
    public class TextModuleEdit : TextBox, IActionPanel
    {
        /// <summary>
        /// Null means no row exists yet for the module, which makes ApplyChanges insert rather than
        /// update.
        /// </summary>
        private TextData _data = null;

        public string PanelName
        {
            get
            {
                return "Text Editor";
            }
        }

        public void SyncChanges()
        {
            TextModuleDataAccessProvider provider = DataAccessFactory.CreateProvider<TextModuleDataAccessProvider>();
            using (IDataReader dr = provider.GetText((string)Context.Session["id"]))
            {
                if (dr.Read())
                {
                    _data = (TextData)ObjectFactory.CreateFilledObject(typeof(TextData), dr, provider.ConstructorMap);
                    Text = _data.Text;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.TextMode = TextBoxMode.MultiLine;
            this.Height = new Unit(175, UnitType.Pixel);
            this.Width = new Unit(100, UnitType.Percentage);
            // _data is kept in control state, which is saved and loaded only once registered.
            this.Page.RegisterRequiresControlState(this);

            base.OnInit(e);
        }

        public bool ApplyChanges()
        {
            TextModuleDataAccessProvider provider = DataAccessFactory.CreateProvider<TextModuleDataAccessProvider>();
            Guid timestamp;
            if (_data == null)
            {
                provider.AddText((string)Context.Session["id"], Text, out timestamp);
            }
            else
            {
                provider.UpdateText((string)Context.Session["id"], Text, out timestamp);
            }

            // Any exception from the provider propagates; otherwise the result is always true.
            return true;
        }

        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // A null saved state leaves _data null, so a row that was never found is still
                // treated as new.
                _data = (TextData)savedState;
            }
        }

        protected override object SaveControlState()
        {
            return _data;
        }
    }
}
