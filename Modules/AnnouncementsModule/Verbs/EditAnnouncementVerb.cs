/*
 * Declares an internal class with no members in the verbs namespace.
 */
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Modules.AnnouncementsModule.Verbs
{
    class EditAnnouncementVerb
    {
    }
}
