using System;
using System.Web;
using WelriNo.Schema;

namespace WelriNo.Core
{
	/// <summary>
	/// _WelriNo provides access to components and code used throughout a single request.
	/// </summary>
	public static class _WelriNo
	{
		/// <summary>
		/// Used to get or set the portal for the current request.
		/// </summary>
		public static Portal CurrentPortal
		{
			get
			{
				// The value is stored per request in HttpContext.Items; it is null until set
				// during that request.
				return (Portal)HttpContext.Current.Items["Portal"];
			}
			set
			{
				HttpContext.Current.Items["Portal"] = value;
			}
		}

		/// <summary>
		/// Gets the current container.  We look at the currentpage (if available), then the
		/// current page skin, then the current portal skin, then the default skin to determine
		/// which container settings to use.
		/// </summary>
		public static ContainerSettings CurrentContainer
		{
			// Order: page container, then page skin container, then portal skin container, then
			// default skin container. Throws if no portal has been set for the request or if the
			// default skin is null.
			get
			{
				Portal portal = CurrentPortal;
				ContainerSettings container = null;

				if (portal.CurrentPage != null)
				{
					container = portal.CurrentPage.Container;

					if (container == null && portal.CurrentPage.Skin != null)
						container = portal.CurrentPage.Skin.Container;
				}

				if (container == null && portal.Skin != null)
					container = portal.Skin.Container;

				if (container == null)
					container = _WelriNo.DefaultSkin.Container;

				return container;
			}
		}

		/// <summary>
		/// Gets the current page skin, then the portal skin, then the default skin.
		/// Throws if none is available.
		/// </summary>
		public static SkinSettings CurrentSkin
		{
			// Throws ApplicationException only when the page, portal and default skins are all
			// null.
			get
			{
				SkinSettings skin;
				Page page = CurrentPortal.CurrentPage;
				if ((page != null) && (page.Skin != null))
				{
					skin = page.Skin;
				}
				else if (CurrentPortal.Skin != null)
				{
					skin = CurrentPortal.Skin;
				}
				else
				{
					skin = DefaultSkin;
				}

				if (skin == null)
				{
					throw new ApplicationException("No site skin configured.");
				}
				
				return skin;
			}
		}

		/// <summary>
		/// Gets or sets the default portal skin.
		/// </summary>
		public static SkinSettings DefaultSkin
		{
			get
			{
				// Stored in application state, so one value is shared by every request and every
				// portal.
				return (SkinSettings)HttpContext.Current.Application["DefaultSkin"];
			}
			set
			{
				HttpContext.Current.Application["DefaultSkin"] = value;
			}
		}
	}
}
