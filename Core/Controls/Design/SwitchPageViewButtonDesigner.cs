using System;
using System.ComponentModel;
using System.Web.UI.Design;

namespace WelriNo.Core.Controls.Design
{
	/// <summary>
	/// Provides design support for the <seealso cref="SwitchPageViewButton"/> control.
	/// </summary>
	public class SwitchPageViewButtonDesigner : ControlDesigner
	{
		/// <summary>
		/// Initializes a component to use a designer.
		/// </summary>
		/// <param name="component">The component to associate with the designer.</param>
		public override void Initialize(IComponent component)
		{
			// Rejects any component that is not a SwitchPageViewButton.
			if (!(component is SwitchPageViewButton))
			{
				throw new ArgumentException();
			}

			base.Initialize(component);
		}
	}
}
