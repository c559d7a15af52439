using System;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Web.UI;
using System.ComponentModel;

namespace WelriNo.Core.UI.ModuleContainer.Design
{
	/// <summary>
	/// Provides design support for the <see cref="ContainerManager"/> class.
	/// </summary>
	public class ContainerManagerDesigner : ControlDesigner
	{
		ContainerManager _manager = null;

		#region Public Methods
		/// <summary>
		/// Initializes a component to use a designer.
		/// </summary>
		/// <param name="component">The component to associate with the designer.</param>
		public override void Initialize(IComponent component)
		{
			// Only ContainerManager instances are accepted; anything else throws before the base
			// designer is initialized.
			_manager = component as ContainerManager;
			if (_manager == null)
			{
				throw new ApplicationException();
			}

			base.Initialize(component);
		}

		/// <summary>
		/// Creates a black, empty placeholder. Other implementations may simply return
		/// the base's <see cref="GetDesignTimeHtml"/>.
		/// </summary>
		/// <returns>A placeholder html text.</returns>
		public override string GetDesignTimeHtml()
		{
			// The manager has no visual output of its own, so a placeholder is shown on the design
			// surface instead.
			return CreatePlaceHolderDesignTimeHtml();
		}

		/// <summary>
		/// Gets a value indicating whether a preview control should be displayed.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if a preview control should be displayed; 
		/// otherwise <see langword="false"/>.
		/// </value>
		protected override bool UsePreviewControl
		{
			get
			{
				return true;
			}
		}
		#endregion Public Methods
	}
}
