/*
 * Renders each editor part of a CollapsibleEditorZone as an HTML fieldset, with the part's title
 * in a legend and its contents in a div. The effective chrome type decides whether a legend
 * appears. The part's chrome state decides whether its contents or only a placeholder are written.
 * When the zone's CollapseBehavior is Collapse, the legend also gets a plus or minus image whose
 * click posts "minimize:" and the part ID back to the zone.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleEditor
{
    /// <summary>
    /// Renders collapsible EditZone EditorParts for the CollapsibleEditZone
    /// </summary>
    public class CollapsibleEditorChrome : EditorPartChrome
    {
        /// <summary>
        /// Taking a CollapsibleEditorZone rather than any EditorZone lets RenderTitle cast Zone to
        /// that type to read CollapseBehavior.
        /// </summary>
        public CollapsibleEditorChrome(CollapsibleEditorZone zone)
            : base(zone)
        {
        }

        /// <summary>
        /// Renders each part as a fieldset whose legend holds the title; a minimized part shows
        /// only a non-breaking space instead of its contents.
        /// </summary>
        public override void RenderEditorPart(HtmlTextWriter writer, EditorPart editorPart)
        {
            // A null part throws.
            if (editorPart == null)
            {
                throw new ArgumentNullException("editorPart");
            }

            // Resolves the chrome type the part actually uses, falling back to the zone's setting
            // when the part asks for the default.
            PartChromeType partChromeType = Zone.GetEffectiveChromeType(editorPart);
            Style partStyle = CreateEditorPartChromeStyle(editorPart, partChromeType);
            // Attributes added before RenderBeginTag attach to that tag, so the part chrome style
            // lands on the fieldset.
            partStyle.AddAttributesToRender(writer, Zone);
            writer.RenderBeginTag(HtmlTextWriterTag.Fieldset);

            // BorderOnly and None get no legend, so they also get no collapse image and cannot be
            // toggled from here.
            if (partChromeType
                == PartChromeType.TitleAndBorder
                || partChromeType == PartChromeType.TitleOnly)
            {
                RenderTitle(writer, editorPart);
            }

            if (editorPart.ChromeState
                    != PartChromeState.Minimized)
            {
                Style contentStyle = Zone.PartStyle;
                contentStyle.AddAttributesToRender(writer, Zone);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);

                // Render the EditorPart contents.
                RenderPartContents(writer, editorPart);
                writer.RenderEndTag();
            }
            else
            {
                // A minimized part still gets its fieldset and legend, and only this space follows
                // them.
                writer.Write("&nbsp;");
            }
            writer.RenderEndTag();
        }

        private void RenderTitle(HtmlTextWriter writer, EditorPart editorPart)
        {
            string displayTitle = editorPart.DisplayTitle;

            // A null or empty display title writes no legend at all, and so no collapse image
            // either.
            if (!String.IsNullOrEmpty(displayTitle))
            {
                TableItemStyle titleStyle = Zone.PartTitleStyle;

                // The title style is copied, so adding attributes does not change the zone's
                // shared style.
                Style partTitleStyle = new Style();
                partTitleStyle.CopyFrom(titleStyle);

                partTitleStyle.AddAttributesToRender(writer, Zone);

                String description = editorPart.Description;

                if (!String.IsNullOrEmpty(description))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, description);
                }

                String accessKey = editorPart.AccessKey;

                if (!String.IsNullOrEmpty(accessKey))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Accesskey, accessKey);
                }

                // The style, description and access key attributes queued above all apply to this
                // legend.
                writer.RenderBeginTag(HtmlTextWriterTag.Legend);

                // Check if this zone uses collapsing behavior
                if(((CollapsibleEditorZone)Zone).CollapseBehavior == CollapseBehavior.Collapse)
                {
                    // Create collapse/expand imagebutton
                    string altText, titleText, imageName;
                    // Minimized parts show a plus image to expand, others a minus image to
                    // collapse.
                    if (editorPart.ChromeState == PartChromeState.Minimized)
                    {
                        altText = "Expand " + editorPart.Title;
                        titleText = "Expands " + editorPart.Title;
                        imageName = "WelriNo.Core.UI.ModuleEditor.Plus.gif";
                    }
                    else
                    {
                        altText = "Collapse " + editorPart.Title;
                        titleText = "Collapses " + editorPart.Title;
                        imageName = "WelriNo.Core.UI.ModuleEditor.Minus.gif";
                    }
                    // Image names are manifest resource names, resolved against the assembly that
                    // holds CollapsibleEditorZone.
                    writer.AddAttribute(HtmlTextWriterAttribute.Src,
                        Zone.Page.ClientScript.GetWebResourceUrl(typeof(CollapsibleEditorZone), imageName));
                    // The click posts back "minimize:" plus the part ID, which the zone's
                    // RaisePostBackEvent toggles.
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
                        Zone.Page.ClientScript.GetPostBackEventReference(Zone, "minimize:" + editorPart.ID));
                    writer.AddAttribute(HtmlTextWriterAttribute.Alt, titleText);
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, altText);
                    // The image is fixed at 9 by 9 pixels and aligned to the middle so it sits
                    // beside the title text.
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, "9px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Height, "9px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Align, "middle");
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }
                writer.Write(displayTitle);
                // This closes the legend; the img was already closed on its own, so the title text
                // sits beside the image inside the legend.
                writer.RenderEndTag();
            }
        }
    }
}
