using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WelriNo.Core;

namespace WelriNo.Core.UI
{
	/// <summary>
	/// Base master page for skins.
	/// </summary>
	public abstract class SkinMasterPage : System.Web.UI.MasterPage
	{
		#region Public Properties

		/// <summary>
		/// Gets the parent <see cref="PortalMasterPage"/> for this <see cref="SkinMasterPage"/>.
		/// </summary>
		public PortalMasterPage Portal
		{
			get
			{
				// Assumes this skin is nested in a PortalMasterPage; any other master makes the
				// cast throw.
				return (PortalMasterPage)this.Master;
			}
		}

		/// <summary>
		/// Gets a boolean indicating whether the placeholder for the login control should be injected
		/// in the left zone.
		/// </summary>
		/// <remarks>
		/// In the case where a login control already exists somewhere on the page,
		/// this flag should be set to false in order to prevent a loop injection.
		/// </remarks>
		public virtual bool InjectLoginControl
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the zone where the login control will be injected.
		/// </summary>
		/// <value>Zone where the login control will be injected.
		/// If null, <see cref="LeftZone"/> is used.</value>
		/// <remarks>
		/// Set to LeftZone by default and can be used to overload default
		/// injection zone.
		/// </remarks>
		public virtual Control LoginControlZone
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region Public Methods
		#endregion

		#region Protected Methods

		/// <summary>
		/// IMPORTANT - since this base page is inherited from various pages built
		/// by the user, we need to make sure this method is always called in the
		/// overrides.  Otherwise, the skin may not work properly.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The stylesheet link is added before base.OnLoad runs, so content page load handlers
			// see it already in the header. Derived skins that skip this call get no skin
			// stylesheet. Page.Header requires a server-side head element, and CurrentSkin throws
			// when no skin is configured.
			HtmlLink skinStyle = new HtmlLink();
			skinStyle.Href = Utils.ResourceManager.GetResourceClientHyperlink(_WelriNo.CurrentSkin.StylesheetResourceID);
			skinStyle.Attributes.Add(HtmlTextWriterAttribute.Rel.ToString(), "stylesheet");
			this.Page.Header.Controls.Add(skinStyle);	

			base.OnLoad(e);
		}
		#endregion

		#region Private Methods
		#endregion

		#region Constructors
		#endregion

		#region Variables
		#endregion

		#region Events
		#endregion

		#region Abstract Properties

		/// <summary>
		/// Gets the placeholder for the left-hand zone of the skin.
		/// </summary>
		public abstract System.Web.UI.Control LeftZone
		{
			get;
		}

		/// <summary>
		/// Gets the placeholder for the center zone of the skin.
		/// </summary>
		public abstract System.Web.UI.Control CenterZone
		{
			get;
		}

		/// <summary>
		/// Gets the placeholder for the right-hand zone of the skin.
		/// </summary>
		public abstract System.Web.UI.Control RightZone
		{
			get;
		}
		#endregion
	}
}
