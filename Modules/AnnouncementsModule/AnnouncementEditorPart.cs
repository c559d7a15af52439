/*
 * Provides the Web Parts editor pane for an AnnouncementsControl's display settings, with a text
 * box for the date format and a check box for showing the date. SyncChanges copies the control's
 * current Settings into these fields, and ApplyChanges writes the field values back. Both first
 * call EnsureChildControls so the fields exist before they are touched. The control being edited
 * is found through WebPartToEdit and its WebBrowsableObject, which AnnouncementsControl returns as
 * itself.
 */
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;

namespace WelriNo.Modules.AnnouncementsModule
{
    public class AnnouncementEditorPart : EditorPart
    {
        private string _title = "Announcement settings"; //default
        private TextBox _dateFormatField;
        private CheckBox _showDateField;

        public override string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Building children on first access means any code that reads Controls, the framework
        /// included, finds the fields already made by CreateChildControls.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();

                return base.Controls;
            }
        }

        /// <summary>
        /// Changes the Settings object held by the edited control and reports success by returning
        /// true.
        /// </summary>
        public override bool ApplyChanges()
        {
            EnsureChildControls();
            // With no web part under edit, GetControlToEdit gives null and the Settings access
            // below throws NullReferenceException.
            AnnouncementsControl control = GetControlToEdit();
            // An empty box stores an empty format string, which DateTime.ToString treats like null
            // and formats with the general pattern.
            control.Settings.DateFormat = _dateFormatField.Text;
            control.Settings.ShowMessageDate = _showDateField.Checked;

            return true;
        }

        public override void SyncChanges()
        {
            EnsureChildControls();

            AnnouncementsControl control = GetControlToEdit();

            _dateFormatField.Text = control.Settings.DateFormat;
            _showDateField.Checked = control.Settings.ShowMessageDate;
        }

        protected override void CreateChildControls()
        {
            Label dateLabel = new Label();
            dateLabel.Text = "Date Format:";
            _dateFormatField = new TextBox();
            // A fixed ID keeps the posted value matched to this field across postbacks, which
            // ApplyChanges relies on.
            _dateFormatField.ID = "_dateFormatField";

            Label showLabel = new Label();
            showLabel.Text = "Show date in message:";
            _showDateField = new CheckBox();
            _showDateField.ID = "_showDateField";

            Controls.Add(dateLabel);
            Controls.Add(new LiteralControl("<BR/>"));
            Controls.Add(_dateFormatField);
            Controls.Add(new LiteralControl("<BR/>"));
            Controls.Add(new LiteralControl("<BR/>"));
            Controls.Add(showLabel);
            Controls.Add(new LiteralControl("<BR/>"));
            Controls.Add(_showDateField); 
            Controls.Add(new LiteralControl("<BR/>"));
            ChildControlsCreated = true;
        }

        /// <summary>
        /// The cast works because AnnouncementsControl returns itself as WebBrowsableObject; any
        /// other editable type would throw InvalidCastException.
        /// </summary>
        private AnnouncementsControl GetControlToEdit()
        {
            System.Web.UI.WebControls.WebParts.IWebEditable webEditable = this.WebPartToEdit;
            if (webEditable != null)
            {
                return (AnnouncementsControl)webEditable.WebBrowsableObject;
            }
            else
            {
                return null;
            }
        }
    }
}
