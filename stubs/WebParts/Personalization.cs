// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: personalization of a page's parts and its SQL provider.
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.Configuration;
using System.Web.Hosting;

namespace System.Web.UI.WebControls.WebParts
{
	public sealed class WebPartUserCapability
	{
		readonly string _name;

		internal WebPartUserCapability(string name)
		{
			_name = name;
		}

		public string Name { get { return _name; } }
	}

	[Serializable]
	public sealed class PersonalizationEntry
	{
		public PersonalizationEntry(object value, PersonalizationScope scope)
		{
			Value = value;
			Scope = scope;
		}

		public object Value { get; set; }
		public PersonalizationScope Scope { get; set; }
	}

	/// <summary>Named entries a control saves and loads; a missing key gives null.</summary>
	public class PersonalizationDictionary : DictionaryBase
	{
		public PersonalizationEntry this[string key]
		{
			get { return (PersonalizationEntry)Dictionary[key]; }
			set { Dictionary[key] = value; }
		}

		public void Add(string key, PersonalizationEntry value)
		{
			Dictionary.Add(key, value);
		}
	}

	/// <summary>What was loaded for the page, handed to <see cref="PersonalizationProvider.DetermineInitialScope"/>.</summary>
	public class PersonalizationState
	{
		internal PersonalizationState(WebPartManager webPartManager, bool isEmpty)
		{
			WebPartManager = webPartManager;
			IsEmpty = isEmpty;
		}

		public WebPartManager WebPartManager { get; private set; }
		public bool IsEmpty { get; private set; }
	}

	/// <summary>
	/// Loads and saves the page's dynamic parts. The shared blob is the list of part records; the user blob
	/// holds the parts the user added and, per shared part, the user's changes to it.
	/// </summary>
	public class WebPartPersonalization
	{
		public static readonly WebPartUserCapability EnterSharedScopeUserCapability = new WebPartUserCapability("enterSharedScope");
		public static readonly WebPartUserCapability ModifyStateUserCapability = new WebPartUserCapability("modifyState");
		static readonly string[] UserChangeKeys = { "Zone", "Index", "State", "Closed" };

		readonly WebPartManager _manager;
		IDictionary _capabilities;
		PersonalizationScope _scope = PersonalizationScope.User;

		public WebPartPersonalization(WebPartManager owner)
		{
			_manager = owner;
		}

		IDictionary Capabilities
		{
			get { return _capabilities ?? (_capabilities = PersonalizationAdministration.Provider.DetermineUserCapabilities(_manager)); }
		}

		public bool CanEnterSharedScope
		{
			get { return Capabilities.Contains(EnterSharedScopeUserCapability); }
		}

		public PersonalizationScope Scope { get { return _scope; } }

		public bool IsModifiable
		{
			get { return Capabilities.Contains(ModifyStateUserCapability) && (_scope == PersonalizationScope.User || CanEnterSharedScope); }
		}

		string Path { get { return _manager.Page.Request.AppRelativeCurrentExecutionFilePath; } }

		string UserName
		{
			get { return _manager.Page.Request.IsAuthenticated ? _manager.Page.User.Identity.Name : null; }
		}

		/// <summary>The records of the stored parts: the shared ones (in user scope with the user's changes laid over), then the user's own.</summary>
		internal ArrayList Load()
		{
			byte[] sharedBlob = null, userBlob = null;
			PersonalizationProvider provider = PersonalizationAdministration.Provider;
			provider.LoadBlobs(_manager, Path, UserName, ref sharedBlob, ref userBlob);
			_scope = provider.DetermineInitialScope(_manager, new PersonalizationState(_manager, sharedBlob == null && userBlob == null));
			ArrayList records = new ArrayList();
			if (sharedBlob != null)
			{
				foreach (Hashtable shared in (ArrayList)Deserialize(sharedBlob))
				{
					Hashtable record = (Hashtable)shared.Clone();
					record["Shared"] = shared;
					records.Add(record);
				}
			}
			if (userBlob == null || _scope == PersonalizationScope.Shared)
			{
				return records;
			}
			object[] user = (object[])Deserialize(userBlob);
			Hashtable userChanges = (Hashtable)user[1];
			foreach (Hashtable record in records)
			{
				Hashtable changes = (Hashtable)userChanges[record["ID"]];
				if (changes != null)
				{
					foreach (DictionaryEntry change in changes)
					{
						record[change.Key] = change.Value;
					}
					Hashtable entries = record["Entries"] != null ? new Hashtable((Hashtable)record["Entries"]) : new Hashtable();
					foreach (DictionaryEntry entry in (Hashtable)changes["UserEntries"] ?? new Hashtable())
					{
						entries[entry.Key] = entry.Value;
					}
					record["Entries"] = entries;
				}
			}
			foreach (Hashtable record in (ArrayList)user[0])
			{
				record["User"] = true;
				records.Add(record);
			}
			return records;
		}

		/// <summary>Saves the current scope's blob when something changed and the user may modify the scope.</summary>
		internal void Save()
		{
			if (!_manager.IsPersonalizationChanged || !IsModifiable)
			{
				return;
			}
			ArrayList parts = new ArrayList();
			Hashtable userChanges = new Hashtable();
			foreach (WebPart part in _manager.Parts)
			{
				if (_scope == PersonalizationScope.Shared || part.UserOwned)
				{
					parts.Add(Record(part, true));
					continue;
				}
				Hashtable record = Record(part, false), changes = new Hashtable();
				foreach (string key in UserChangeKeys)
				{
					if (!Equals(record[key], part.SharedRecord[key]))
					{
						changes[key] = record[key];
					}
				}
				if (record["Entries"] != null)
				{
					changes["UserEntries"] = record["Entries"];
				}
				if (changes.Count > 0)
				{
					userChanges[record["ID"]] = changes;
				}
			}
			object data = _scope == PersonalizationScope.Shared ? (object)parts : new object[] { parts, userChanges };
			PersonalizationAdministration.Provider.SaveBlob(_manager, Path, _scope == PersonalizationScope.Shared ? null : UserName, Serialize(data));
		}

		/// <summary>What is stored of a part: the control's ID and type (or user control path), titles, place, state and entries.</summary>
		static Hashtable Record(WebPart part, bool allEntries)
		{
			GenericWebPart generic = part as GenericWebPart;
			Control control = generic != null ? generic.ChildControl : part;
			UserControl userControl = control as UserControl;
			Hashtable record = new Hashtable();
			record["ID"] = control.ID;
			record["Type"] = userControl != null && !string.IsNullOrEmpty(userControl.AppRelativeVirtualPath)
				? userControl.AppRelativeVirtualPath
				: control.GetType().FullName + ", " + control.GetType().Assembly.GetName().Name;
			record["Title"] = part.Title;
			record["Description"] = part.Description;
			record["Zone"] = part.Zone.ID;
			record["Index"] = part.ZoneIndex;
			record["State"] = part.ChromeState;
			record["Closed"] = part.IsClosed;
			IPersonalizable personalizable = control as IPersonalizable;
			if (personalizable != null)
			{
				PersonalizationDictionary state = new PersonalizationDictionary();
				personalizable.Save(state);
				Hashtable entries = new Hashtable();
				foreach (DictionaryEntry entry in state)
				{
					if (allEntries || ((PersonalizationEntry)entry.Value).Scope == PersonalizationScope.User)
					{
						entries[entry.Key] = entry.Value;
					}
				}
				if (entries.Count > 0)
				{
					record["Entries"] = entries;
				}
			}
			return record;
		}

		/// <summary>
		/// Blobs hold this stub's Hashtable records in BinaryFormatter form, which ASP.NET's own
		/// personalization data is not, so blobs written by one cannot be loaded by the other.
		/// </summary>
		static byte[] Serialize(object data)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, data);
				return stream.ToArray();
			}
		}

		static object Deserialize(byte[] blob)
		{
			using (MemoryStream stream = new MemoryStream(blob))
			{
				return new BinaryFormatter().Deserialize(stream);
			}
		}
	}

	public abstract class PersonalizationProvider : ProviderBase
	{
		/// <summary>By default an authenticated user may modify state.</summary>
		public virtual IDictionary DetermineUserCapabilities(WebPartManager webPartManager)
		{
			// Only authenticated users get modifyState and no one gets enterSharedScope. ASP.NET
			// instead grants both from the authorization rules of the webParts personalization
			// configuration.
			HybridDictionary capabilities = new HybridDictionary();
			if (webPartManager.Page.Request.IsAuthenticated)
			{
				capabilities.Add(WebPartPersonalization.ModifyStateUserCapability, WebPartPersonalization.ModifyStateUserCapability);
			}
			return capabilities;
		}

		public virtual PersonalizationScope DetermineInitialScope(WebPartManager webPartManager, PersonalizationState loadedState)
		{
			// Both arguments are ignored and user scope is always chosen, where ASP.NET looks at
			// the manager's requested initial scope and whether the user may enter shared scope.
			return PersonalizationScope.User;
		}

		protected abstract void LoadPersonalizationBlobs(WebPartManager webPartManager, string path, string userName, ref byte[] sharedDataBlob, ref byte[] userDataBlob);

		/// <summary>Saves the shared blob when <paramref name="userName"/> is null, else that user's blob.</summary>
		protected abstract void SavePersonalizationBlob(WebPartManager webPartManager, string path, string userName, byte[] dataBlob);

		/// <summary>
		/// This ResetState overload is the only one of the ASP.NET provider's abstract query and
		/// reset members declared here; FindState, GetCountOfState, ResetUserState and the other
		/// reset methods are absent.
		/// </summary>
		public abstract int ResetState(PersonalizationScope scope, string[] paths, string[] usernames);

		internal void LoadBlobs(WebPartManager webPartManager, string path, string userName, ref byte[] sharedDataBlob, ref byte[] userDataBlob)
		{
			LoadPersonalizationBlobs(webPartManager, path, userName, ref sharedDataBlob, ref userDataBlob);
		}

		internal void SaveBlob(WebPartManager webPartManager, string path, string userName, byte[] dataBlob)
		{
			SavePersonalizationBlob(webPartManager, path, userName, dataBlob);
		}
	}

	/// <summary>Keeps the blobs in the database through the aspnet_Personalization* procedures.</summary>
	public class SqlPersonalizationProvider : PersonalizationProvider
	{
		string _connectionString;

		public string ApplicationName { get; set; }

		public override void Initialize(string name, NameValueCollection config)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[config["connectionStringName"] ?? string.Empty];
			if (settings == null)
			{
				throw new ProviderException("The connection string named by connectionStringName was not found.");
			}
			_connectionString = settings.ConnectionString;
			ApplicationName = config["applicationName"] ?? HostingEnvironment.ApplicationVirtualPath ?? "/";
			config.Remove("connectionStringName");
			config.Remove("applicationName");
			// Attributes other than these two are passed on to the base without complaint, while
			// the ASP.NET provider rejects unrecognised ones.
			base.Initialize(string.IsNullOrEmpty(name) ? "SqlPersonalizationProvider" : name, config);
		}

		protected override void LoadPersonalizationBlobs(WebPartManager webPartManager, string path, string userName, ref byte[] sharedDataBlob, ref byte[] userDataBlob)
		{
			sharedDataBlob = Execute("aspnet_PersonalizationAllUsers_GetPageSettings", path, null, null, false) as byte[];
			if (userName != null)
			{
				userDataBlob = Execute("aspnet_PersonalizationPerUser_GetPageSettings", path, userName, null, false) as byte[];
			}
		}

		protected override void SavePersonalizationBlob(WebPartManager webPartManager, string path, string userName, byte[] dataBlob)
		{
			Execute(userName == null ? "aspnet_PersonalizationAllUsers_SetPageSettings" : "aspnet_PersonalizationPerUser_SetPageSettings", path, userName, dataBlob, false);
		}

		/// <summary>Deletes the shared blobs of the paths (in shared scope) and the given users' blobs of them; returns the count.</summary>
		public override int ResetState(PersonalizationScope scope, string[] paths, string[] usernames)
		{
			int count = 0;
			foreach (string path in paths)
			{
				if (scope == PersonalizationScope.Shared)
				{
					count += (int)Execute("aspnet_PersonalizationAdministration_ResetSharedState", path, null, null, true);
				}
				foreach (string userName in usernames ?? new string[0])
				{
					count += (int)Execute("aspnet_PersonalizationAdministration_ResetUserState", path, userName, null, true);
				}
			}
			return count;
		}

		/// <summary>Calls the procedure; gives its first result value, or its return value.</summary>
		object Execute(string procedure, string path, string userName, byte[] pageSettings, bool returnValue)
		{
			using (SqlConnection connection = new SqlConnection(_connectionString))
			using (SqlCommand command = new SqlCommand(procedure, connection))
			{
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddWithValue("@ApplicationName", ApplicationName);
				if (userName != null)
				{
					command.Parameters.AddWithValue("@UserName", userName);
				}
				command.Parameters.AddWithValue("@Path", path);
				if (pageSettings != null)
				{
					command.Parameters.Add("@PageSettings", SqlDbType.VarBinary, pageSettings.Length).Value = pageSettings;
				}
				SqlParameter result = command.Parameters.Add("@ReturnValue", SqlDbType.Int);
				result.Direction = ParameterDirection.ReturnValue;
				connection.Open();
				object value = command.ExecuteScalar();
				return returnValue ? result.Value : value;
			}
		}
	}

	/// <summary>The default provider of system.web/webParts/personalization, made and initialised once.</summary>
	public static class PersonalizationAdministration
	{
		static PersonalizationProvider _provider;

		public static PersonalizationProvider Provider
		{
			get
			{
				if (_provider == null)
				{
					WebPartsPersonalization section = ((WebPartsSection)ConfigurationManager.GetSection("system.web/webParts")).Personalization;
					ProviderSettings settings = section.Providers[section.DefaultProvider];
					if (settings == null)
					{
						throw new ProviderException("The personalization provider '" + section.DefaultProvider + "' is not configured.");
					}
					PersonalizationProvider provider = (PersonalizationProvider)Activator.CreateInstance(Type.GetType(settings.Type, true));
					provider.Initialize(settings.Name, new NameValueCollection(settings.Parameters));
					_provider = provider;
				}
				return _provider;
			}
		}
	}
}
