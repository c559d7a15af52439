// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: zones and the chrome of a part zone.
using System.Collections;
using System.Collections.Generic;

namespace System.Web.UI.WebControls.WebParts
{
	/// <summary>A zone renders header, body and footer; verbs and links post back to it with an argument.</summary>
	public abstract class WebZone : CompositeControl, IPostBackEventHandler
	{
		WebPartManager _webPartManager;
		TableStyle _partStyle;
		TableItemStyle _partTitleStyle;
		Style _verbStyle;

		protected WebZone()
		{
			VerbButtonType = ButtonType.Button;
		}

		protected WebPartManager WebPartManager
		{
			get { return _webPartManager ?? (_webPartManager = Page == null ? null : WebPartManager.GetCurrentWebPartManager(Page)); }
		}

		public virtual string HeaderText { get; set; }
		public virtual PartChromeType PartChromeType { get; set; }
		public ButtonType VerbButtonType { get; set; }
		public TableStyle PartStyle { get { return _partStyle ?? (_partStyle = new TableStyle()); } }
		public TableItemStyle PartTitleStyle { get { return _partTitleStyle ?? (_partTitleStyle = new TableItemStyle()); } }
		public Style VerbStyle { get { return _verbStyle ?? (_verbStyle = new Style()); } }

		/// <summary>
		/// A zone renders as a div in this stub, unlike ASP.NET, whose zones render as a table.
		/// </summary>
		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		/// <summary>A part's Default chrome type takes the zone's; the zone's Default is title and border.</summary>
		public virtual PartChromeType GetEffectiveChromeType(Part part)
		{
			PartChromeType type = part.ChromeType == PartChromeType.Default ? PartChromeType : part.ChromeType;
			return type == PartChromeType.Default ? PartChromeType.TitleAndBorder : type;
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderHeader(writer);
			RenderBody(writer);
			RenderFooter(writer);
		}

		protected virtual void RenderHeader(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(HeaderText))
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.WriteEncodedText(HeaderText);
				writer.RenderEndTag();
			}
		}

		protected virtual void RenderBody(HtmlTextWriter writer)
		{
		}

		protected virtual void RenderFooter(HtmlTextWriter writer)
		{
		}

		protected virtual void RaisePostBackEvent(string eventArgument)
		{
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			RaisePostBackEvent(eventArgument);
		}
	}

	/// <summary>
	/// A zone of parts: registers with the manager, renders its open parts through its chrome and acts on
	/// the verbs its chrome renders (argument "verbID:partID").
	/// </summary>
	public abstract class WebPartZoneBase : WebZone
	{
		static readonly string[] VerbIDs = { "Close", "Connect", "Delete", "Edit", "Export", "Minimize", "Restore" };
		readonly WebPartVerb[] _verbs = new WebPartVerb[VerbIDs.Length];
		WebPartChrome _webPartChrome;

		protected WebPartZoneBase()
		{
			AllowLayoutChange = true;
		}

		public bool AllowLayoutChange { get; set; }
		public virtual WebPartVerb CloseVerb { get { return Verb(0); } }
		public virtual WebPartVerb ConnectVerb { get { return Verb(1); } }
		public virtual WebPartVerb DeleteVerb { get { return Verb(2); } }
		public virtual WebPartVerb EditVerb { get { return Verb(3); } }
		public virtual WebPartVerb ExportVerb { get { return Verb(4); } }
		public virtual WebPartVerb MinimizeVerb { get { return Verb(5); } }
		public virtual WebPartVerb RestoreVerb { get { return Verb(6); } }

		public string DisplayTitle
		{
			get { return string.IsNullOrEmpty(HeaderText) ? ID : HeaderText; }
		}

		public WebPartChrome WebPartChrome
		{
			get { return _webPartChrome ?? (_webPartChrome = CreateWebPartChrome()); }
		}

		public WebPartCollection WebParts
		{
			get { return new WebPartCollection(WebPartManager.GetZoneParts(this)); }
		}

		WebPartVerb Verb(int index)
		{
			if (_verbs[index] == null)
			{
				_verbs[index] = new WebPartVerb(VerbIDs[index]);
				_verbs[index].Text = VerbIDs[index];
				if (IsTrackingViewState)
				{
					((IStateManager)_verbs[index]).TrackViewState();
				}
			}
			return _verbs[index];
		}

		protected virtual WebPartChrome CreateWebPartChrome()
		{
			return new WebPartChrome(this, WebPartManager);
		}

		protected virtual void OnCreateVerbs(WebPartVerbsEventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (WebPartManager != null)
			{
				WebPartManager.RegisterZone(this);
			}
			else
			{
				// Initialised before the manager: register once the whole page is initialised.
				Page.InitComplete += delegate { WebPartManager.RegisterZone(this); };
			}
		}

		protected virtual void CloseWebPart(WebPart webPart)
		{
			if (webPart.AllowClose)
			{
				WebPartManager.CloseWebPart(webPart);
			}
		}

		/// <summary>No part offers connection points, so there is nothing to connect.</summary>
		protected virtual void ConnectWebPart(WebPart webPart)
		{
		}

		protected virtual void DeleteWebPart(WebPart webPart)
		{
			WebPartManager.DeleteWebPart(webPart);
		}

		protected virtual void EditWebPart(WebPart webPart)
		{
			if (webPart.AllowEdit)
			{
				WebPartManager.BeginWebPartEditing(webPart);
			}
		}

		protected virtual void MinimizeWebPart(WebPart webPart)
		{
			if (webPart.AllowMinimize && webPart.ChromeState == PartChromeState.Normal)
			{
				webPart.ChromeState = PartChromeState.Minimized;
				WebPartManager.SetPersonalizationDirty();
			}
		}

		protected virtual void RestoreWebPart(WebPart webPart)
		{
			if (webPart.ChromeState == PartChromeState.Minimized)
			{
				webPart.ChromeState = PartChromeState.Normal;
				WebPartManager.SetPersonalizationDirty();
			}
		}

		protected override void RaisePostBackEvent(string eventArgument)
		{
			int separator = eventArgument.LastIndexOf(':');
			WebPart part = separator < 0 ? null : WebPartManager.WebParts[eventArgument.Substring(separator + 1)];
			if (part == null || part.Zone != this || part.IsClosed)
			{
				return;
			}
			string verbID = eventArgument.Substring(0, separator);
			foreach (WebPartVerb verb in WebPartChrome.GetVerbs(part))
			{
				if (verb.ID == verbID && verb.Enabled)
				{
					// Choosing Connect reaches ConnectWebPart, which does nothing in this stub; in
					// ASP.NET it starts connecting the part.
					if (verb == CloseVerb) CloseWebPart(part);
					else if (verb == ConnectVerb) ConnectWebPart(part);
					else if (verb == DeleteVerb) DeleteWebPart(part);
					else if (verb == EditVerb) EditWebPart(part);
					else if (verb == MinimizeVerb) MinimizeWebPart(part);
					else if (verb == RestoreVerb) RestoreWebPart(part);
					else if (verb.ServerClickHandler != null) verb.ServerClickHandler(verb, new WebPartEventArgs(part));
					break;
				}
			}
		}

		/// <summary>Carries the zone's UniqueID for the drag script, which posts "_Drag:partElementID:index" to it.</summary>
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			if (AllowLayoutChange && WebPartManager.DisplayMode.AllowPageDesign)
			{
				writer.AddAttribute("data-zone", UniqueID);
				Page.ClientScript.GetPostBackEventReference(this, string.Empty);
			}
		}

		/// <summary>The zone header shows only while the page can be designed.</summary>
		protected override void RenderHeader(HtmlTextWriter writer)
		{
			if (WebPartManager.DisplayMode.AllowPageDesign)
			{
				base.RenderHeader(writer);
			}
		}

		protected override void RenderBody(HtmlTextWriter writer)
		{
			foreach (WebPart part in WebParts)
			{
				if (part.Visible || WebPartManager.DisplayMode.ShowHiddenWebParts)
				{
					WebPartChrome.RenderWebPart(writer, part);
				}
			}
		}

		protected override void TrackViewState()
		{
			base.TrackViewState();
			foreach (WebPartVerb verb in _verbs)
			{
				if (verb != null)
				{
					((IStateManager)verb).TrackViewState();
				}
			}
		}

		protected override object SaveViewState()
		{
			object[] state = new object[_verbs.Length + 1];
			state[0] = base.SaveViewState();
			for (int i = 0; i < _verbs.Length; i++)
			{
				state[i + 1] = _verbs[i] != null ? ((IStateManager)_verbs[i]).SaveViewState() : null;
			}
			return state;
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state != null ? state[0] : null);
			for (int i = 0; state != null && i < _verbs.Length; i++)
			{
				if (state[i + 1] != null)
				{
					((IStateManager)Verb(i)).LoadViewState(state[i + 1]);
				}
			}
		}
	}

	public class WebPartZone : WebPartZoneBase
	{
	}

	/// <summary>Renders a part of a part zone: a title bar with its verbs, then the part unless minimized.</summary>
	public class WebPartChrome
	{
		readonly WebPartZoneBase _zone;
		readonly WebPartManager _manager;

		public WebPartChrome(WebPartZoneBase zone, WebPartManager manager)
		{
			_zone = zone;
			_manager = manager;
		}

		protected WebPartZoneBase Zone { get { return _zone; } }
		protected WebPartManager WebPartManager { get { return _manager; } }

		internal WebPartVerbCollection GetVerbs(WebPart webPart)
		{
			return FilterWebPartVerbs(GetWebPartVerbs(webPart), webPart);
		}

		public virtual void RenderWebPart(HtmlTextWriter writer, WebPart webPart)
		{
			PartChromeType type = _zone.GetEffectiveChromeType(webPart);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, GetWebPartChromeClientID(webPart));
			if (type == PartChromeType.TitleAndBorder || type == PartChromeType.BorderOnly)
			{
				// The border is a fixed inline style in this stub, whereas ASP.NET takes a part's
				// border from the zone's PartChromeStyle.
				writer.AddStyleAttribute("border", "1px solid");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			if (type == PartChromeType.TitleAndBorder || type == PartChromeType.TitleOnly)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Id, GetWebPartTitleClientID(webPart));
				_zone.PartTitleStyle.AddAttributesToRender(writer, _zone);
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.WriteEncodedText(webPart.DisplayTitle);
				foreach (WebPartVerb verb in GetVerbs(webPart))
				{
					writer.Write("&nbsp;");
					RenderVerb(writer, webPart, verb);
				}
				writer.RenderEndTag();
			}
			if (webPart.ChromeState != PartChromeState.Minimized)
			{
				_zone.PartStyle.AddAttributesToRender(writer, _zone);
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				webPart.RenderControl(writer);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		void RenderVerb(HtmlTextWriter writer, WebPart webPart, WebPartVerb verb)
		{
			if (!string.IsNullOrEmpty(verb.ClientClickHandler))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, verb.ClientClickHandler);
				writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:void(0)");
			}
			else if (verb.Enabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, _zone.Page.ClientScript.GetPostBackClientHyperlink(_zone, verb.ID + ":" + webPart.ID));
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Title, verb.Description);
			_zone.VerbStyle.AddAttributesToRender(writer, _zone);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.WriteEncodedText(verb.Text);
			writer.RenderEndTag();
		}

		/// <summary>The part's verbs, then the zone's.</summary>
		protected virtual WebPartVerbCollection GetWebPartVerbs(WebPart webPart)
		{
			ArrayList verbs = new ArrayList(webPart.Verbs);
			verbs.AddRange(new WebPartVerb[] { _zone.MinimizeVerb, _zone.RestoreVerb, _zone.CloseVerb, _zone.DeleteVerb, _zone.EditVerb, _zone.ConnectVerb, _zone.ExportVerb });
			return new WebPartVerbCollection(verbs);
		}

		/// <summary>Drops hidden verbs and the zone verbs that do not apply to the part now.</summary>
		protected virtual WebPartVerbCollection FilterWebPartVerbs(WebPartVerbCollection verbs, WebPart webPart)
		{
			List<WebPartVerb> shown = new List<WebPartVerb>();
			WebPartDisplayMode mode = _manager.DisplayMode;
			foreach (WebPartVerb verb in verbs)
			{
				bool show = verb.Visible;
				// The Connect and Export verbs never show in this stub, whatever the part or the
				// display mode, unlike ASP.NET, which can offer both.
				if (verb == _zone.MinimizeVerb) show &= webPart.AllowMinimize && webPart.ChromeState == PartChromeState.Normal;
				else if (verb == _zone.RestoreVerb) show &= webPart.ChromeState == PartChromeState.Minimized;
				else if (verb == _zone.CloseVerb) show &= webPart.AllowClose;
				else if (verb == _zone.DeleteVerb) show &= !webPart.IsStatic && mode.AllowPageDesign;
				else if (verb == _zone.EditVerb) show &= webPart.AllowEdit && mode == WebPartManager.EditDisplayMode;
				else if (verb == _zone.ConnectVerb || verb == _zone.ExportVerb) show = false;
				if (show)
				{
					shown.Add(verb);
				}
			}
			return new WebPartVerbCollection(shown);
		}

		public string GetWebPartChromeClientID(WebPart webPart)
		{
			return "WebPart_" + webPart.ID;
		}

		public string GetWebPartTitleClientID(WebPart webPart)
		{
			return "WebPartTitle_" + webPart.ID;
		}
	}
}
