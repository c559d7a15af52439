/*
 * Reads a portal's folders and file resources through their providers and stores new files with
 * their bytes. GetFolders loads every folder for a portal into a flat list, then links the folders
 * into a tree under a synthetic root by recursing through FindChildFolders. The file methods build
 * FileResource objects row by row with ObjectFactory and the provider's ConstructorMap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Schema;

namespace WelriNo.Process
{
	/// <summary>
	/// Manages loading and saving of the FileResource class
	/// </summary>
	public static class FileResourceController
	{
		/// <summary>
		/// Example: rows A (no parent), B (parent A), C (parent B) and D (parent not among the
		/// rows) give Root, then A, then B, then C; D is never attached because no folder reached
		/// from a top-level one is its parent, so it is left out of the result.
		/// </summary>
		public static FileFolder GetFolders(string portalName)
		{
			List<FileFolder> allFolders = new List<FileFolder>();

			FileFolderDataAccessProvider provider = DataAccessFactory.CreateProvider<FileFolderDataAccessProvider>();
			using (IDataReader reader = provider.GetFoldersByPortalName(portalName))
			{
				while (reader.Read())
				{
					FileFolder fileFolder = (FileFolder) ObjectFactory.CreateFilledObject(typeof (FileFolder), reader, provider.ConstructorMap);
					allFolders.Add(fileFolder);
				}
			}

			// create "virtual" root folder, something needs to be returned fromt the function at least!
			FileFolder rootFolder = new FileFolder(Guid.Empty, "Root", null, Guid.NewGuid());

			// loop thru all loaded folders, find the ones without a ParentID, these top most 
			// folders are children of the "virtual" root folder and their descendants are also added
			foreach (FileFolder folder in allFolders)
			{
				if (folder.ParentID == null)
				{
					FindChildFolders(folder, allFolders);
					rootFolder.ChildFolders.Add(folder);
				}
			}

 			return rootFolder;
		}

		public static List<FileResource> GetFiles(string portalName)
		{
			List<FileResource> files = new List<FileResource>();

			FileResourceDataAccessProvider provider = DataAccessFactory.CreateProvider<FileResourceDataAccessProvider>();
			using (IDataReader reader = provider.GetFileResources(portalName))
			{
				while (reader.Read())
				{
					FileResource fileResource = (FileResource)ObjectFactory.CreateFilledObject(typeof(FileResource), reader, provider.ConstructorMap);
					files.Add(fileResource);
				}
			}

			return files;
		}

		/// <summary>
		/// Scans the whole list again at each level, so each attached folder costs one pass over
		/// all folders. ParentID is compared with ID, so a null ParentID never matches here, and
		/// top-level folders are attached only by GetFolders.
		/// </summary>
		private static void FindChildFolders(FileFolder folder, List<FileFolder> allFolders)
		{
			foreach (FileFolder childFolder in allFolders)
			{
				if (childFolder.ParentID == folder.ID)
				{
					folder.ChildFolders.Add(childFolder);
					FindChildFolders(childFolder, allFolders);
				}
			}
		}

		public static List<FileResource> GetFilesByFolder(Guid folderID)
		{
			List<FileResource> files = new List<FileResource>();

			FileResourceDataAccessProvider provider = DataAccessFactory.CreateProvider<FileResourceDataAccessProvider>();
			using (IDataReader reader = provider.GetFileResourcesByFolderID(folderID))
			{
				while (reader.Read())
				{
					FileResource fileResource = (FileResource)ObjectFactory.CreateFilledObject(typeof(FileResource), reader, provider.ConstructorMap);
					files.Add(fileResource);
				}
			}
			return files;
		}

		public static FileResource GetFileResource(Guid? resourceID)
		{
			FileResource fileResource = null;

			// A null ID returns null without calling the provider; an ID with no matching row also
			// yields null.
			if (resourceID != null)
			{
				FileResourceDataAccessProvider provider = DataAccessFactory.CreateProvider<FileResourceDataAccessProvider>();
				using (IDataReader reader = provider.GetFileResource(resourceID.Value))
				{
					if (reader.Read())
					{
						fileResource = (FileResource)ObjectFactory.CreateFilledObject(typeof(FileResource), reader, provider.ConstructorMap);
					}
				}
			}
			return fileResource;
		}

		public static void AddFileResource(FileResource resource, byte[] bytes, string portalName)
		{
			// Only the filename, MIME type, security token, portal name and the separate byte
			// array are passed on; nothing the provider produces is written back into resource.
			FileResourceDataAccessProvider provider = DataAccessFactory.CreateProvider<FileResourceDataAccessProvider>();
			provider.AddFileResource(resource.Filename, resource.MimeType, bytes, resource.SecurityToken, portalName);
		}

		public static byte[] GetFileBytes(Guid resourceID)
		{
			FileResourceDataAccessProvider provider = DataAccessFactory.CreateProvider<FileResourceDataAccessProvider>();
			return provider.GetResourceBytes(resourceID);
		}
	}
}
