/*
 * Builds a root-relative URL from parts in a fixed order: application path segments, an optional
 * Portals segment, extra folders, the file name, then the query string. Callers set the parts and
 * flags and then call ToString. The folder list and query collection are created on first access,
 * so they are never null to callers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Permissions;
using System.Text;
using System.Web;

namespace WelriNo.FriendlyUrls
{
    public class VirtualUriBuilder
    {
        private string _filename = null;

        private NameValueCollection _queryString = null;

        private List<string> _pathParts = null;

        private bool _useQueryString = true;

        private bool _usePortalName = false;

        private bool _useApplicationPath = true;

        /// <summary>
        /// Segments of the application path split at slashes, with no empty entries at either end.
        /// </summary>
        private string[] _applicationPath = null;

        private string _portalName = null;

        public bool UsePortalName
        {
            get { return _usePortalName; }
            set { _usePortalName = value; }
        }

        public bool UseQueryString
        {
            get { return _useQueryString; }
            set { _useQueryString = value; }
        }

        public bool UseApplicationPath
        {
            get { return _useApplicationPath; }
            set { _useApplicationPath = value; }
        }

        public string PortalName
        {
            get { return _portalName; }
            set { _portalName = value; }
        }

        public string[] ApplicationPathParts
        {
            get { return _applicationPath; }
        }

        public List<string> PathParts
        {
            get
            {
                if (_pathParts == null)
                {
                    _pathParts = new List<string>();
                }

                return _pathParts;
            }
        }

        public NameValueCollection QueryString
        {
            get
            {
                if (_queryString == null)
                {
                    _queryString = new NameValueCollection();
                }
                
                return _queryString;
            }
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }


        public VirtualUriBuilder(string applicationPath)
        {
            // "/app/sub/" becomes ["app","sub"], while "/" gives no segments, so a root
            // application adds nothing to the output.
            applicationPath = applicationPath.Trim('/');

            if (!string.IsNullOrEmpty(applicationPath))
            {
                _applicationPath = applicationPath.Split('/');
            }
            else
            {
                _applicationPath = new string[0];
            }
        }

        public override string ToString()
        {
            return ToString("{0}");
        }

        public string ToString(string formatString)
        {
            StringBuilder sb = new StringBuilder();

            if (_useApplicationPath)
            {
                for (int i = 0; i < _applicationPath.Length; ++i)
                {
                    sb.AppendFormat("/{0}", _applicationPath[i]);
                }
            }

            // The portal segment needs both the flag and a non-empty name.
            if (_usePortalName && !String.IsNullOrEmpty(_portalName))
            {
                sb.AppendFormat("/Portals/{0}", _portalName);
            }

            string[] parts = PathParts.ToArray();

            for (int i = 0; i < parts.Length; ++i)
            {
                sb.AppendFormat("/{0}", parts[i]);
            }

            // A null file name still appends a slash, leaving a trailing "/".
            sb.AppendFormat("/{0}", _filename);

            // Nothing is URL-encoded, and a key holding several values prints them comma-joined
            // under that key.
            if (_useQueryString && QueryString.Count > 0)
            {
                NameValueCollection queryString = QueryString;
                string key = queryString.GetKey(0);
                sb.AppendFormat("?{0}={1}", key, queryString[key]);

                for (int i = 1; i < queryString.Count; ++i)
                {
                    key = queryString.GetKey(i);
                    sb.AppendFormat("&{0}={1}", key, queryString[key]);
                }
            }

            // The assembled path replaces {0} in formatString, so any other braces in it must be
            // escaped.
            return string.Format(formatString, sb.ToString());
        }  
    }
}
