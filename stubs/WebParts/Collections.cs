// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: its read-only collections.
using System.Collections;
using System.Collections.ObjectModel;

namespace System.Web.UI.WebControls.WebParts
{
	public sealed class WebPartCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Only Contains and a string indexer are offered; the ASP.NET collection also has an int
		/// indexer, IndexOf and CopyTo.
		/// </summary>
		public WebPartCollection()
		{
		}

		public WebPartCollection(ICollection webParts)
		{
			InnerList.AddRange(webParts);
		}

		/// <summary>The part with that ID, or the generic part whose child control has that ID.</summary>
		public WebPart this[string id]
		{
			get
			{
				foreach (WebPart part in InnerList)
				{
					GenericWebPart generic = part as GenericWebPart;
					if (string.Equals(part.ID, id, StringComparison.OrdinalIgnoreCase)
						|| (generic != null && string.Equals(generic.ChildControl.ID, id, StringComparison.OrdinalIgnoreCase)))
					{
						return part;
					}
				}
				return null;
			}
		}

		public bool Contains(WebPart webPart)
		{
			return InnerList.Contains(webPart);
		}
	}

	public sealed class WebPartZoneCollection : ReadOnlyCollectionBase
	{
		internal void Add(WebPartZoneBase zone)
		{
			InnerList.Add(zone);
		}

		public WebPartZoneBase this[string id]
		{
			get
			{
				foreach (WebPartZoneBase zone in InnerList)
				{
					if (string.Equals(zone.ID, id, StringComparison.OrdinalIgnoreCase))
					{
						return zone;
					}
				}
				return null;
			}
		}
	}

	public sealed class WebPartDescriptionCollection : ReadOnlyCollectionBase
	{
		public WebPartDescriptionCollection()
		{
		}

		public WebPartDescriptionCollection(ICollection webPartDescriptions)
		{
			InnerList.AddRange(webPartDescriptions);
		}

		public WebPartDescription this[int index] { get { return (WebPartDescription)InnerList[index]; } }

		public WebPartDescription this[string id]
		{
			get
			{
				foreach (WebPartDescription description in InnerList)
				{
					if (string.Equals(description.ID, id, StringComparison.OrdinalIgnoreCase))
					{
						return description;
					}
				}
				return null;
			}
		}
	}

	public sealed class CatalogPartCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// ASP.NET also gives this collection an empty constructor and int and string indexers.
		/// </summary>
		public CatalogPartCollection(ICollection catalogParts)
		{
			InnerList.AddRange(catalogParts);
		}
	}

	public sealed class EditorPartCollection : ReadOnlyCollectionBase
	{
		public EditorPartCollection()
		{
		}

		public EditorPartCollection(ICollection editorParts)
		{
			InnerList.AddRange(editorParts);
		}
	}

	public sealed class WebPartVerbCollection : ReadOnlyCollectionBase
	{
		public WebPartVerbCollection()
		{
		}

		public WebPartVerbCollection(ICollection verbs)
		{
			InnerList.AddRange(verbs);
		}

		public WebPartVerb this[int index] { get { return (WebPartVerb)InnerList[index]; } }
	}

	/// <summary>The display modes a manager offers; the string indexer finds a mode by name.</summary>
	public sealed class WebPartDisplayModeCollection : Collection<WebPartDisplayMode>
	{
		public WebPartDisplayMode this[string modeName]
		{
			get
			{
				foreach (WebPartDisplayMode mode in this)
				{
					if (string.Equals(mode.Name, modeName, StringComparison.OrdinalIgnoreCase))
					{
						return mode;
					}
				}
				return null;
			}
		}
	}
}
