using System;
using System.Web;
using WelriNo.Core.Utils;
using System.IO;
using WelriNo.Schema;

namespace WelriNo.Core.HttpHandlers
{
	/// <summary>
	/// Serves stored file resources.
	/// </summary>
	public class ResourceHandler : IHttpHandler
	{
		#region Public Properties
		/// <summary>
		/// Signals that this handler may not be reused between requests.
		/// </summary>
		public bool IsReusable
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Handles the given request by retrieving the data for the
		/// file resource.
		/// </summary>
		public void ProcessRequest(HttpContext context)
		{
			// A missing or malformed resID makes the Guid constructor throw. An all-empty Guid
			// writes no body but still ends the response.
			string resID = context.Request.QueryString["resID"];

			Guid id = new Guid(resID);

			if (id != Guid.Empty)
			{
				FileResource resource = ResourceManager.GetFileResource(id);

				context.Response.ContentType = resource.MimeType;

				// Disposing the writer also closes the response output stream.
				using (BinaryWriter writer = new BinaryWriter(context.Response.OutputStream))
				{
					writer.Write(ResourceManager.GetFileBytes(resource.ID));
				}
			}

			// Response.End stops the request here, so no later output is added after the file
			// bytes.
			context.Response.End();
		}
		#endregion

		#region Protected Methods
		#endregion

		#region Private Methods
		#endregion

		#region Constructors
		#endregion

		#region Variables
		#endregion
	}
}
