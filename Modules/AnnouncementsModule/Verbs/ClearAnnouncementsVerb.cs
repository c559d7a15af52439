/*
 * Declares an internal class with no members in the verbs namespace.
 */
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;

namespace WelriNo.Modules.AnnouncementsModule.Verbs
{
    class ClearAnnouncementsVerb
    {
    }
}
