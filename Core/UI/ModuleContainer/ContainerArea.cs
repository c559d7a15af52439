using WelriNo.Core.UI.ModuleContainer.Renderers;
using System.Web.UI;
using System.ComponentModel;

namespace WelriNo.Core.UI.ModuleContainer
{
	/// <summary>
	/// Provides the base class of all container areas.
	/// </summary>
	[PersistChildren(false)]
	[ParseChildren(true)]
	[DefaultProperty("AreaTagType")]
	[DefaultEvent("CreateRenderer")]
	public abstract class ContainerArea : Control
	{
		/// <summary>
		/// Created once on first access and then cached for the control's lifetime.
		/// </summary>
		IContainerRenderer _renderer = null;

		/// <summary>
		/// Returns the area name.
		/// </summary>
		/// <value>The area name</value>
		abstract public ContainerAreaNames AreaName
		{
			get;
		}

		/// <summary>
		/// Returns the default renderer.
		/// </summary>
		/// <value>The default renderer</value>
		abstract protected IContainerRenderer DefaultRenderer
		{
			get;
		}

		/// <summary>
		/// Returns the tag type to use when rendering the container area.
		/// </summary>
		/// <value>A <see cref="ContainerAreaTagType"/>. By default, <see cref="ContainerAreaTagType.Div"/></value>
		[Category("Misc")]
		[Description("The HTML tag used for rendering the area in.")]
		[DefaultValue(ContainerAreaTagType.Div)]
		public ContainerAreaTagType AreaTagType
		{
			get
			{
				// Div is used until a value is stored in view state.
				ContainerAreaTagType tagType = ContainerAreaTagType.Div;
				object o = this.ViewState["AreaTagType"];
				if (o != null)
				{
					tagType = (ContainerAreaTagType)o;
				}
				return tagType;
			}
			set
			{
				this.ViewState["AreaTagType"] = value;
			}
		}

		/// <summary>
		/// Returns the container area renderer, or creates it.
		/// </summary>
		/// <value><see cref="IContainerRenderer"/></value>
		[Browsable(false)]
		public IContainerRenderer Renderer
		{
			get
			{
				if (_renderer == null)
				{
					RendererEventArgs args = new RendererEventArgs();
					// A CreateRenderer subscriber can supply the renderer; if none does,
					// DefaultRenderer is used.
					OnCreateRenderer(args);
					if (args.Renderer != null)
					{
						_renderer = args.Renderer;
					}
					else
					{
						_renderer = this.DefaultRenderer;
					}
				}
				return _renderer;
			}
		}

		/// <summary>
		/// Called from a management class to do an internal <see cref="IContainerRenderer.PerformPreRender"/>.
		/// </summary>
		/// <param name="page">The page instance</param>
		public void PerformPreRender(Page page)
		{
			this.Renderer.PerformPreRender(page);
		}

		/// <summary>
		/// Renders the container area, if not in design mode or the control is not visible.
		/// </summary>
		/// <param name="writer">The HTML writer</param>
		public override void RenderControl(HtmlTextWriter writer)
		{
			// In design mode or while hidden nothing is rendered, and the area's child controls are
			// never rendered here.
			if (!this.DesignMode && this.Visible)
			{
				this.Renderer.Render(writer, this.AreaTagType);
			}
		}

		/// <summary>
		/// Raises the <see cref="CreateRenderer"/> event.
		/// </summary>
		/// <param name="e">The event data</param>
		protected virtual void OnCreateRenderer(RendererEventArgs e)
		{
			// The event is raised only for the first Renderer read, so handlers must be attached
			// before that.
			if (this.CreateRenderer != null)
			{
				this.CreateRenderer(this, e);
			}
		}

		/// <summary>
		/// Occurs when the container area needs a container renderer.
		/// </summary>
		/// <remarks>
		///		Management classes should hook to this event to provide a renderer.
		///		This prevents all logic to go through <see cref="PortalPage"/> or 
		///		any other of the kind. Management classes should simply connect to
		///		this event and initialize all needed renderers.
		/// </remarks>
		public event RenderEventHandler CreateRenderer;
	}
}
