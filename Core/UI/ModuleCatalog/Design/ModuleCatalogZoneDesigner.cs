/*
 * Design-time support for ModuleCatalogZone: initialization accepts only that zone type, and the
 * designer surface shows a generic placeholder instead of rendering the zone.
 */
using System;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleCatalog.Design
{
	public class ModuleCatalogZoneDesigner : ControlDesigner
	{
		#region Public Methods
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			_zone = component as ModuleCatalogZone;
			if (_zone == null)
			{
				// Any other component type stops initialization before the base designer is set
				// up.
				throw new ApplicationException();
			}
			base.Initialize(component);
		}

		public override string GetDesignTimeHtml()
		{
			return CreatePlaceHolderDesignTimeHtml();
		}
		#endregion

		#region Protected Properties
		protected override bool UsePreviewControl
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Variables
		ModuleCatalogZone _zone = null;
		#endregion
	}
}
