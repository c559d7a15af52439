using System;
using System.ComponentModel;
using System.Web.UI.Design;
using WelriNo.Core.UI;
using System.Diagnostics;
using System.Collections;
using WelriNo.Core.UI.Actions;
using System.Collections.Generic;
using DataBinding = System.Web.UI.DataBinding;
using Action = WelriNo.Core.UI.Actions.Action;

namespace WelriNo.Core.Controls.Design
{
	/// <summary>
	/// Provides design support for the <see cref="ActionList"/> class.
	/// </summary>
	public class ActionListDesigner : ControlDesigner, IDataSourceProvider
	{
		/// <summary>
		/// Holds the generated placeholder actions from the last call that had no bound data source.
		/// </summary>
		List<Action> _designTimeActionItems = null;

		#region IDataSourceProvider Properties
		/// <summary>
		/// Gets or sets the binding of the list to a data source.
		/// </summary>
		/// <value>
		/// A <see cref="System.String"/> representing the data binding to a data source, which 
		/// can be a field within the data-bound object.
		/// </value>
		public string DataSource
		{
			get
			{
				string dataSource = String.Empty;
				DataBinding expr = DataBindings["DataSource"];
				if (expr != null)
				{
					dataSource = expr.Expression;
				}
				return dataSource;
			}
			set
			{
				// A null or empty value removes the binding; listeners are notified in either
				// case.
				if (String.IsNullOrEmpty(value))
				{
					DataBindings.Remove("DataSource");
				}
				else
				{
					DataBinding binding = DataBindings["DataSource"];
					if (binding == null)
					{
						binding = new DataBinding("DataSource", typeof(object), value);
					}
					else
					{
						binding.Expression = value;
					}
					// Adding the same existing binding again re-stores it under the same name.
					DataBindings.Add(binding);
				}
				OnBindingsCollectionChanged("DataSource");
			}
		}
		#endregion IDataSourceProvider Properties
		#region Public Methods
		/// <summary>
		/// Initializes a component to use a designer.
		/// </summary>
		/// <param name="component">The component to associate with the designer.</param>
		public override void Initialize(IComponent component)
		{
			// Rejects any component other than an ActionList before the base designer is set up.
			if ((component is ActionList) == false)
			{
				throw new ArgumentException();
			}
			base.Initialize(component);
			// Delays design-time HTML until the designer has finished loading, so the data binding
			// can be resolved.
			base.SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
		}

		/// <summary>
		/// Adjusts the set of properties the component will expose through a 
		/// TypeDescriptor.
		/// </summary>
		/// <param name="properties">An <see cref="IDictionary"/> that contains the properties for the class of the component.</param>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			// Assumes the ActionList exposes a DataSource property. Without it the descriptor is
			// null and the next line throws.
			PropertyDescriptor descriptor = (PropertyDescriptor)properties["DataSource"];
			Debug.Assert(descriptor != null);
			AttributeCollection attributes = descriptor.Attributes;
			Attribute[] attrArray = new Attribute[attributes.Count + 1];
			attributes.CopyTo(attrArray, 0);
			// Adds DataSourceConverter so the property grid offers a list of available data
			// sources.
			attrArray[attributes.Count] = new TypeConverterAttribute(typeof(System.Web.UI.Design.DataSourceConverter));
			// Re-creates the property on the designer type, so edits go through the DataSource
			// property here and are stored as a binding expression.
			descriptor = TypeDescriptor.CreateProperty(base.GetType(), "DataSource", typeof(string), attrArray);
			properties["DataSource"] = descriptor;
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

		/// <summary>
		/// Gets the HTML content to be used at design time.
		/// </summary>
		/// <returns>
		/// The rendered HTML to use at design time.
		/// </returns>
		public override string GetDesignTimeHtml()
		{
			ActionList control = (ActionList)ViewControl;
			// Five placeholder items are generated when no data source is bound.
			IEnumerable<Action> items = GetDesignTimeDataSource(5);
			string html = null;
			try
			{
				/* Need to detach the action list. Because this is a design mode
				 * control, the action list is supplied with completely bogus data.
				 * If any data changes during the action, they will be rolled back
				 * by the designer. */
				control.DataSource = items;
				control.DataBind();
				html = base.GetDesignTimeHtml();
			}
			catch (Exception ex)
			{
				// A binding or render failure is shown as error HTML in the designer instead of
				// propagating.
				html = GetErrorDesignTimeHtml(ex);
			}
			finally
			{
				// Always detaches the data so the design-time items are not kept or persisted with
				// the control, even when rendering failed.
				control.DataSource = null;
			}
			return html;
		}
		#endregion Public Methods
		#region IDataSourceProvider Implementations

		/// <summary>
		/// Gets an IEnumerable value that is used as the resolved selected data source.
		/// </summary>
		/// <returns>
		/// The IEnumerable value that is the resolved selected data source.
		/// </returns>
		IEnumerable IDataSourceProvider.GetResolvedSelectedDataSource()
		{
			IEnumerable resolvedDataSource = null;
			DataBinding expr = DataBindings["DataSource"];
			if (expr != null)
			{
				resolvedDataSource = (IEnumerable)DesignTimeData.GetSelectedDataSource(Component, expr.Expression);
			}
			return resolvedDataSource;
		}

		/// <summary>
		/// Gets an object that is used as the selected data source.
		/// </summary>
		/// <returns>
		/// An <see cref="Object"/> that is the selected data source.
		/// </returns>
		object IDataSourceProvider.GetSelectedDataSource()
		{
			object selectedDataSource = null;

			DataBinding expr = DataBindings["DataSource"];
			if (expr != null)
			{
				selectedDataSource = DesignTimeData.GetSelectedDataSource(base.Component, expr.Expression);
			}

			return selectedDataSource;
		}
		#endregion IDataSourceProvider Implementations
		#region Private Methods
		/// <summary>
		/// Gets the design-time <em>data source</em> for the list control.<br></br>
		/// If there is no data source for the control, a dummy data store is used
		/// for rendering at design-time.
		/// </summary>
		/// <param name="minimumNrItems">The minimum amount of items to generate in the dummy data store.</param>
		/// <returns>The design-time actions</returns>
		private IEnumerable<Action> GetDesignTimeDataSource(int minimumNrItems)
		{
			// A resolved source that does not enumerate Action items gets the dummy items too.
			IEnumerable<Action> dataSource = ((IDataSourceProvider)this).GetResolvedSelectedDataSource() as IEnumerable<Action>;
			
			if (dataSource == null)
			{
				_designTimeActionItems = new List<Action>();
				for (int i = 0; i < minimumNrItems; i++)
				{
					_designTimeActionItems.Add(new ClientScriptAction(Guid.Empty, "Verb " + i, ActionScope.Page, null));
				}

				dataSource = _designTimeActionItems;
			}
			return dataSource;
		}
		#endregion Private Methods
	}
}
