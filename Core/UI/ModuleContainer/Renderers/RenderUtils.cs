/*
 * Shared helpers for container renderers: client links and scripts that post back to a part's zone
 * with a verb argument, a no-op link, a fixed delete confirmation script, and the opening of an
 * area's wrapping tag.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public static class RenderUtils
    {
        #region Properties
        /// <summary>
        /// Client hyperlink that performs no postback.
        /// </summary>
        public static string VoidPostBackClientHyperlink
        {
            get
            {
                return "javascript:void(0);";
            }
        }
        #endregion

        #region Methods

        public static string GetZonePostBackClientHyperlink(WebPart part, ModuleVerb verb)
        {
            // The postback goes to the zone, not the part, and carries the verb's argument built
            // from the part's ID.
            return part.Page.ClientScript.GetPostBackClientHyperlink(part.Zone, verb.GetEventArgument(GetPartID(part)));
        }

        public static string GetZonePostBackEventReference(WebPart part, ModuleVerb verb)
        {
            return part.Page.ClientScript.GetPostBackEventReference(part.Zone, verb.GetEventArgument(GetPartID(part)));
        }

        public static string GetConfirmScript(WebPart part)
        {
            // The part argument is not used; returning the function's result from onclick lets a
            // false answer cancel the click.
            return "return ConfirmDelete();";
        }

        public static void RenderAreaTypeTag(HtmlTextWriter writer, ContainerAreaTagType areaType)
        {
            // Only opens the tag, so the caller closes it with RenderEndTag; any other value
            // writes nothing.
            switch (areaType)
            {
                case ContainerAreaTagType.Div:
                    writer.RenderBeginTag(HtmlTextWriterTag.Div);
                    break;
                case ContainerAreaTagType.Span:
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                    break;
                case ContainerAreaTagType.Td:
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    break;
                case ContainerAreaTagType.Tr:
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    break;
            }
        }
        #endregion

        #region Methods

        private static string GetPartID(WebPart part)
        {
            string result = part.ID;
            GenericWebPart genericPart = part as GenericWebPart;

            // For a control wrapped in a GenericWebPart, the wrapped control's ID is used instead
            // of the wrapper's.
            if (genericPart != null)
            {
                result = genericPart.ChildControl.ID;
            }

            return result;
        }

        #endregion
    }
}
