/*
 * Renders a container's title area: it opens the area tag, then writes the part title inside a
 * link or span that carries the title ID, full width, a tooltip and the label style.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public class TitleRenderer : ContainerRenderer
    {
        #region Fields
        private TitleContainerArea _titleArea;
        #endregion

        public TitleRenderer(TitleContainerArea titleArea)
        {
            _titleArea = titleArea;
        }

        #region Properties
        public override ContainerAreaNames AreaName
        {
            get { return ContainerAreaNames.TitleArea; }
        }
        #endregion

        #region Methods
        public override void Render(HtmlTextWriter writer, ContainerAreaTagType tag)
        {
            RenderUtils.RenderAreaTypeTag(writer, tag);

            // These attributes attach to the next opened tag, the inner link or span, not to the
            // area tag already opened above.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, Data.TitleID);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            string description = Data.Part.Title;

            if (Data.Part.Description != null)
            {
                // For example, title "News" with description "Latest items" gives the tooltip
                // "News - Latest items"; a null description leaves just the title.
                description += " - " + Data.Part.Description;
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Title, description);
            _titleArea.LabelStyle.AddAttributesToRender(writer);

            // The title links to TitleUrl only while browsing, so edit modes show plain text.
            if (!string.IsNullOrEmpty(Data.Part.TitleUrl)
                && WebPartManager.GetCurrentWebPartManager(Data.Part.Page).DisplayMode == WebPartManager.BrowseDisplayMode)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Data.Part.TitleUrl);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }

            string title = Data.Part.Title;

            if (string.IsNullOrEmpty(title))
            {
                // A non-breaking space keeps an empty title element from collapsing.
                writer.Write("&nbsp;");
            }
            else
            {
                writer.WriteEncodedText(title);
            }

            // The first end tag closes the link or span, and the second closes the area tag opened
            // at the start.
            writer.RenderEndTag();
            writer.RenderEndTag();
        }
        #endregion
    }
}
