// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: tool zones (catalog and editor zones) and their chromes.
using System.Collections;
using System.Collections.Specialized;

namespace System.Web.UI.WebControls.WebParts
{
	/// <summary>A zone that is shown only while the manager is in its display mode; its footer renders its verbs.</summary>
	public abstract class ToolZone : WebZone
	{
		readonly WebPartDisplayMode _displayMode;
		Style _editUIStyle;
		Style _labelStyle;

		protected ToolZone(WebPartDisplayMode displayMode)
		{
			_displayMode = displayMode;
		}

		public Style EditUIStyle { get { return _editUIStyle ?? (_editUIStyle = new Style()); } }
		public Style LabelStyle { get { return _labelStyle ?? (_labelStyle = new Style()); } }

		protected virtual bool Display
		{
			get { return WebPartManager != null && WebPartManager.DisplayMode == _displayMode; }
		}

		protected abstract void Close();

		protected override void Render(HtmlTextWriter writer)
		{
			if (Display)
			{
				base.Render(writer);
			}
		}

		protected override void RenderFooter(HtmlTextWriter writer)
		{
			RenderVerbs(writer);
		}

		protected virtual void RenderVerbs(HtmlTextWriter writer)
		{
		}

		/// <summary>A button or link that posts the verb's ID back to the zone.</summary>
		protected virtual void RenderVerb(HtmlTextWriter writer, WebPartVerb verb)
		{
			bool button = VerbButtonType == ButtonType.Button;
			string postBack = Page.ClientScript.GetPostBackEventReference(this, verb.ID);
			if (!verb.Enabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			}
			else if (button)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, postBack);
			}
			else
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + postBack);
			}
			if (button)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
				writer.AddAttribute(HtmlTextWriterAttribute.Value, verb.Text);
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Title, verb.Description);
			VerbStyle.AddAttributesToRender(writer, this);
			writer.RenderBeginTag(button ? HtmlTextWriterTag.Input : HtmlTextWriterTag.A);
			if (!button)
			{
				writer.WriteEncodedText(verb.Text);
			}
			writer.RenderEndTag();
		}
	}

	/// <summary>Shown in Catalog mode; its catalog parts are its child controls and it reads its own post data.</summary>
	public abstract class CatalogZoneBase : ToolZone, IPostBackDataHandler
	{
		WebPartVerb _addVerb;
		WebPartVerb _closeVerb;
		CatalogPartCollection _catalogParts;
		CatalogPartChrome _catalogPartChrome;

		protected CatalogZoneBase()
			: base(WebPartManager.CatalogDisplayMode)
		{
		}

		public virtual WebPartVerb AddVerb
		{
			get { return _addVerb ?? (_addVerb = new WebPartVerb("Add") { Text = "Add" }); }
		}

		public virtual WebPartVerb CloseVerb
		{
			get { return _closeVerb ?? (_closeVerb = new WebPartVerb("Close") { Text = "Close" }); }
		}

		public CatalogPartCollection CatalogParts
		{
			get { EnsureChildControls(); return _catalogParts; }
		}

		public CatalogPartChrome CatalogPartChrome
		{
			get { return _catalogPartChrome ?? (_catalogPartChrome = CreateCatalogPartChrome()); }
		}

		protected abstract CatalogPartCollection CreateCatalogParts();

		protected virtual CatalogPartChrome CreateCatalogPartChrome()
		{
			return new CatalogPartChrome(this);
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			_catalogParts = CreateCatalogParts();
			foreach (CatalogPart part in _catalogParts)
			{
				Controls.Add(part);
			}
		}

		protected override void Close()
		{
			WebPartManager.DisplayMode = WebPartManager.BrowseDisplayMode;
		}

		/// <summary>The catalog parts join the page early, as they load controls through it.</summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			EnsureChildControls();
		}

		/// <summary>Asks for post data on the next postback while the catalog is shown.</summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Display)
			{
				Page.RegisterRequiresPostBack(this);
			}
		}

		protected override void RenderBody(HtmlTextWriter writer)
		{
			foreach (CatalogPart part in CatalogParts)
			{
				CatalogPartChrome.RenderCatalogPart(writer, part);
			}
		}

		protected override void RaisePostBackEvent(string eventArgument)
		{
			if (eventArgument == CloseVerb.ID && CloseVerb.Visible && CloseVerb.Enabled)
			{
				Close();
			}
		}

		protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			return false;
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			return LoadPostData(postDataKey, postCollection);
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
		}
	}

	public abstract class CatalogZone : CatalogZoneBase
	{
	}

	public class CatalogPartChrome
	{
		readonly CatalogZoneBase _zone;

		public CatalogPartChrome(CatalogZoneBase zone)
		{
			_zone = zone;
		}

		protected CatalogZoneBase Zone { get { return _zone; } }

		public virtual void RenderCatalogPart(HtmlTextWriter writer, CatalogPart catalogPart)
		{
			_zone.PartTitleStyle.AddAttributesToRender(writer, _zone);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.WriteEncodedText(catalogPart.DisplayTitle);
			writer.RenderEndTag();
			catalogPart.RenderControl(writer);
		}
	}

	/// <summary>
	/// Shown in Edit mode while a part is selected. Its editor parts (its own, then the selected part's) are
	/// child controls with their IDs, so their state survives postbacks; they are synced before rendering.
	/// </summary>
	public abstract class EditorZoneBase : ToolZone
	{
		WebPartVerb _okVerb;
		WebPartVerb _applyVerb;
		WebPartVerb _cancelVerb;
		EditorPartCollection _editorParts;
		WebPart _editedPart;
		EditorPartChrome _editorPartChrome;

		protected EditorZoneBase()
			: base(WebPartManager.EditDisplayMode)
		{
		}

		public virtual WebPartVerb OKVerb
		{
			get { return _okVerb ?? (_okVerb = new WebPartVerb("OK") { Text = "OK" }); }
		}

		public virtual WebPartVerb ApplyVerb
		{
			get { return _applyVerb ?? (_applyVerb = new WebPartVerb("Apply") { Text = "Apply" }); }
		}

		public virtual WebPartVerb CancelVerb
		{
			get { return _cancelVerb ?? (_cancelVerb = new WebPartVerb("Cancel") { Text = "Cancel" }); }
		}

		protected WebPart WebPartToEdit
		{
			get { return WebPartManager != null ? WebPartManager.SelectedWebPart : null; }
		}

		protected override bool Display
		{
			get { return base.Display && WebPartToEdit != null; }
		}

		public EditorPartCollection EditorParts
		{
			get { EnsureChildControls(); return _editorParts; }
		}

		public EditorPartChrome EditorPartChrome
		{
			get { return _editorPartChrome ?? (_editorPartChrome = CreateEditorPartChrome()); }
		}

		protected abstract EditorPartCollection CreateEditorParts();

		protected virtual EditorPartChrome CreateEditorPartChrome()
		{
			return new EditorPartChrome(this);
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			_editedPart = WebPartToEdit;
			ArrayList parts = new ArrayList(CreateEditorParts());
			if (_editedPart != null)
			{
				parts.AddRange(_editedPart.CreateEditorParts());
			}
			foreach (EditorPart part in parts)
			{
				part.WebPartToEdit = _editedPart;
				Controls.Add(part);
			}
			_editorParts = new EditorPartCollection(parts);
		}

		protected override void Close()
		{
			WebPartManager.EndWebPartEditing();
		}

		/// <summary>Remakes the editor parts when the selected part changed during this request, then syncs them.
		/// A minimized part's controls are hidden, so that they expect no posted values they are not rendered for.</summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (_editedPart != WebPartToEdit)
			{
				ChildControlsCreated = false;
				EnsureChildControls();
			}
			if (Display)
			{
				foreach (EditorPart part in EditorParts)
				{
					part.SyncChanges();
					part.Visible = part.ChromeState != PartChromeState.Minimized;
				}
			}
		}

		protected override void RenderBody(HtmlTextWriter writer)
		{
			foreach (EditorPart part in EditorParts)
			{
				EditorPartChrome.RenderEditorPart(writer, part);
			}
		}

		protected override void RenderVerbs(HtmlTextWriter writer)
		{
			RenderVerb(writer, OKVerb);
			writer.Write("&nbsp;");
			RenderVerb(writer, ApplyVerb);
			writer.Write("&nbsp;");
			RenderVerb(writer, CancelVerb);
		}

		protected override void RaisePostBackEvent(string eventArgument)
		{
			if (eventArgument == OKVerb.ID)
			{
				if (ApplyChanges())
				{
					Close();
				}
			}
			else if (eventArgument == ApplyVerb.ID)
			{
				ApplyChanges();
			}
			else if (eventArgument == CancelVerb.ID)
			{
				Close();
			}
		}

		/// <summary>Applies every editor part's changes to the selected part (syncing follows before rendering); true when all succeeded.</summary>
		bool ApplyChanges()
		{
			bool applied = true;
			foreach (EditorPart part in EditorParts)
			{
				applied &= part.ApplyChanges();
			}
			return applied;
		}
	}

	public class EditorZone : EditorZoneBase
	{
		/// <summary>The zone has no editor parts of its own; the selected part supplies them.</summary>
		protected override EditorPartCollection CreateEditorParts()
		{
			return new EditorPartCollection();
		}
	}

	public class EditorPartChrome
	{
		readonly EditorZoneBase _zone;

		public EditorPartChrome(EditorZoneBase zone)
		{
			_zone = zone;
		}

		protected EditorZoneBase Zone { get { return _zone; } }

		public virtual void RenderEditorPart(HtmlTextWriter writer, EditorPart editorPart)
		{
			PartChromeType type = _zone.GetEffectiveChromeType(editorPart);
			CreateEditorPartChromeStyle(editorPart, type).AddAttributesToRender(writer, _zone);
			writer.RenderBeginTag(HtmlTextWriterTag.Fieldset);
			if (type == PartChromeType.TitleAndBorder || type == PartChromeType.TitleOnly)
			{
				_zone.PartTitleStyle.AddAttributesToRender(writer, _zone);
				writer.RenderBeginTag(HtmlTextWriterTag.Legend);
				writer.WriteEncodedText(editorPart.DisplayTitle);
				writer.RenderEndTag();
			}
			if (editorPart.ChromeState != PartChromeState.Minimized)
			{
				RenderPartContents(writer, editorPart);
			}
			writer.RenderEndTag();
		}

		/// <summary>The zone's part style, without a border for chrome types that have none.</summary>
		protected virtual Style CreateEditorPartChromeStyle(EditorPart editorPart, PartChromeType chromeType)
		{
			Style style = new Style();
			style.CopyFrom(_zone.PartStyle);
			if (chromeType == PartChromeType.None || chromeType == PartChromeType.TitleOnly)
			{
				style.BorderStyle = BorderStyle.None;
			}
			return style;
		}

		protected virtual void RenderPartContents(HtmlTextWriter writer, EditorPart editorPart)
		{
			editorPart.RenderControl(writer);
		}
	}
}
