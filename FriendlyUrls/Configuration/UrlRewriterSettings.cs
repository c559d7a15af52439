/*
 * Defines one rewriter entry in configuration, with a required key attribute "name" and a required
 * "type" attribute. Both are read-only through indexers over a property collection that the
 * constructor fills.
 */
using System;
using System.Configuration;

namespace WelriNo.FriendlyUrls.Configuration
{
    public class UrlRewriterSettings : ConfigurationElement
    {
        /// <summary>
        /// IsKey is what lets the owning collection index entries by this value.
        /// </summary>
        private readonly ConfigurationProperty _name = new ConfigurationProperty("name", typeof(string), "",
            ConfigurationPropertyOptions.IsRequired | ConfigurationPropertyOptions.IsKey);

        private readonly ConfigurationProperty _type = new ConfigurationProperty("type", typeof(string), "",
            ConfigurationPropertyOptions.IsRequired);

        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();


        public UrlRewriterSettings()
        {
            _properties.Add(_name);
            _properties.Add(_type);
        }


        public string Name
        {
            get { return (string)base[_name]; }
        }

        public string Type
        {
            get { return (string)base[_type]; }
        }


        /// <summary>
        /// Replaces the base property set, so name and type are the attributes this element
        /// declares.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }
    }
}
