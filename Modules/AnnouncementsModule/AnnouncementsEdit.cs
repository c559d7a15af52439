/*
 * Provides the action-pane form for writing a new announcement, with a title box and a multi-line
 * text box in a two-row table. Child controls are built in OnInit so the text boxes exist before
 * posted values are loaded into them. ApplyChanges saves the entered title and text, stamped with
 * the current server time, through the announcement data provider. The module ID comes from the
 * session key ctlID that AnnouncementsControl's Add verb sets.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using WelriNo.Core.UI.Actions;
using WelriNo.DataUtils;
using WelriNo.Modules.AnnouncementsModule.DataAccess;
using System.Web.UI.HtmlControls;

namespace WelriNo.Modules.AnnouncementsModule
{
    [
        DefaultProperty("Text"), 
        ToolboxData("<{0}:AnnouncementsEdit runat=server></{0}:AnnouncementsEdit>")
    ]
    public class AnnouncementsEdit : WebControl, IActionPanel
    {
        private TextBox _titleField = null; 
        private TextBox _textField = null;

        #region IActionPanel Members

        public string PanelName
        {
            get { return "Edit announcement"; }
        }
        #endregion
        protected override void CreateChildControls()
        {
            // Clearing first stops a repeated call from adding a second table.
            Controls.Clear();

            // Row one holds the title label and box. Row two holds the text label, a line break
            // and the text area. Both cells span the full table width.
            Table table = new Table();
            table.CellSpacing = 10;
            table.Width = new Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            TableRow row = new TableRow();
            TableCell cell = new TableCell();
            cell.Width = new Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            row.Cells.Add(cell);
            table.Rows.Add(row);
            TableRow textRow = new TableRow();
            TableCell textCell = new TableCell();
            textCell.Width = new Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            textRow.Cells.Add(textCell);
            table.Rows.Add(textRow);
            Label titleLabel = new Label();
            titleLabel.Text = "Title: "; 
            cell.Controls.Add(titleLabel);
            _titleField = new TextBox();
            // Fixed IDs keep posted values matched to these boxes on the postback that submits the
            // form.
            _titleField.ID = "_titleField";
            _titleField.Width = new Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            cell.Controls.Add(_titleField);
            Label textLabel = new Label();
            textLabel.Text = "Announcement text:";
            textCell.Controls.Add(textLabel);
            textCell.Controls.Add(new LiteralControl("<br/>"));

            _textField = new TextBox();
            _textField.ID = "_textField";
            _textField.TextMode = TextBoxMode.MultiLine;
            _textField.Width = new Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            _textField.Height = new Unit(175, UnitType.Pixel);
            textCell.Controls.Add(_textField);

            Controls.Add(table);

            ChildControlsCreated = true;
        }
        #region ISyncChangesSupport Members

        /// <summary>
        /// Only makes sure the fields exist; there is no stored announcement to load, so they start
        /// empty.
        /// </summary>
        public void SyncChanges()
        {
            EnsureChildControls();
        }

        /// <summary>
        /// Inserts a new row on every call, and empty boxes are saved as empty strings. The session
        /// value is cast to string, so a missing key passes null as the module ID and a non-string
        /// value throws InvalidCastException.
        /// </summary>
        public bool ApplyChanges()
        {
            EnsureChildControls();
            AnnouncementDataAccessProvider provider = DataAccessFactory.CreateProvider<AnnouncementDataAccessProvider>();
            // DateTime.Now stamps the row with the server's local time, which the list later shows
            // in the date link.
            provider.AddAnnouncement((string)Context.Session["ctlID"], _titleField.Text, _textField.Text, DateTime.Now);

            return true;
        }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            EnsureChildControls();
            base.OnInit(e);
        }
    }
}
