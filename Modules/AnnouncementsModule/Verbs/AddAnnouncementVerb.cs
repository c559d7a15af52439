/*
 * Defines the Add Announcement web part verb, supplying its display text and description and
 * passing the verb ID and click handler to ModuleVerb.
 */
using WelriNo.Core.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;
using WelriNo.Core.UI.Actions;

namespace WelriNo.Modules.AnnouncementsModule.Verbs
{
    class AddAnnouncementVerb : ModuleVerb
    {
        protected override string DefaultDescription
        {
            get { return "Add a new announcement."; }
        }

        protected override string DefaultText
        {
            get { return "Add Announcement"; }
        }

        /// <summary>
        /// The handler comes from AnnouncementsControl.Verbs and points at its AddVerb_Clicked
        /// method.
        /// </summary>
        public AddAnnouncementVerb(WebPartEventHandler handler) : base("AddAnnouncement", handler)
        {
        }
    }
}
