using System.Web.UI;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
	// Abstract class containing the elements common to all ContainerRenderer
	// implementations.
	public abstract class ContainerRenderer : IContainerRenderer
	{
		#region Properties
		public abstract ContainerAreaNames AreaName
		{
			get;
		}

		/// <summary>
		/// Data stays null until SetRenderData is called; subclasses must not read it before then.
		/// </summary>
		public void SetRenderData(RenderData data)
		{
			_data = data;
		}
		#endregion

		#region Protected Properties
		/// <summary>
		/// Used to get the render data for the container.
		/// </summary>
		protected RenderData Data
		{
			get
			{
				return _data;
			}
		}
		#endregion

		#region Public Methods

		public abstract void Render(HtmlTextWriter writer, ContainerAreaTagType tag);

		public virtual void PerformPreRender(Page page)
		{
		}

		#endregion

		#region Constructors
		#endregion

		#region Variables
		RenderData _data;
		#endregion
	}
}
