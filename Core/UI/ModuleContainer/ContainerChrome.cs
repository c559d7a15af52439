/*
 * Renders a web part with the default chrome unless the portal's container manager has a container
 * keyed by the part's ID. In that case the zone's filtered verbs, the part and its title client ID
 * go to the container's title, body and menu area renderers, and the container renders inside a
 * div with the chrome client ID, followed by a line break.
 */
using System.Web.UI.WebControls.WebParts;
using WelriNo.Core.UI.ModuleContainer.Renderers;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WelriNo.Core.UI.ModuleContainer
{
	public class ContainerChrome : WebPartChrome
	{
		public ContainerChrome(WebPartZoneBase zone, WebPartManager manager)
			: base(zone, manager)
		{
		}

		private ContainerManager ContainerManager
		{
			get
			{
				return ((PortalPage)Zone.Page).Skin.Portal.ContainerManager;
			}
		}

		public override void RenderWebPart(HtmlTextWriter writer, WebPart webPart)
		{
			if (!ContainerManager.Containers.ContainsKey(webPart.ID))
			{
				base.RenderWebPart(writer, webPart);
			}
			else
			{
				Container container = ContainerManager.Containers[webPart.ID];
				WebPartVerbCollection verbs = GetWebPartVerbs(webPart);
				verbs = FilterWebPartVerbs(verbs, webPart);

				RenderData renderData = new RenderData(verbs, webPart, GetWebPartTitleClientID(webPart));

				// The renderers need this data before the container's RenderControl below draws
				// the areas.
				container.TitleArea.Renderer.SetRenderData(renderData);
				container.BodyArea.Renderer.SetRenderData(renderData);
				container.MenuArea.Renderer.SetRenderData(renderData);

				if (webPart.ChromeState == PartChromeState.Minimized)
				{
					container.MinimizableArea.IsMinimized = true;
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Id, GetWebPartChromeClientID(webPart));
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				container.RenderControl(writer);
				writer.RenderEndTag();

				writer.Write("<BR />");
			}
		}

		protected override WebPartVerbCollection GetWebPartVerbs(WebPart webPart)
		{
			return ((ContainerZone)Zone).VerbsForWebPart(webPart);
		}
	}
}
