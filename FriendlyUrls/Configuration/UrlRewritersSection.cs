/*
 * Models the configuration section that lists the available rewriters and names the one to use by
 * default. UrlRewriter.Instance reads DefaultRewriter and uses it as the key into Rewriters.
 */
using System.Configuration;

namespace WelriNo.FriendlyUrls.Configuration
{
    public class UrlRewritersSection : ConfigurationSection
    {
        private readonly ConfigurationProperty _defaultRewriter = new ConfigurationProperty("defaultRewriter", typeof(string), "");

        /// <summary>
        /// IsRequired makes loading the section fail when the rewriters element is absent.
        /// </summary>
        private readonly ConfigurationProperty _rewriters = new ConfigurationProperty("rewriters", typeof(UrlRewriterSettingsCollection),
            null, ConfigurationPropertyOptions.IsRequired);

        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();


        public UrlRewritersSection()
        {
            _properties.Add(_rewriters);
            _properties.Add(_defaultRewriter);
        }


        /// <summary>
        /// Returns an empty string when the attribute is missing, because of the declared default.
        /// </summary>
        public string DefaultRewriter
        {
            get { return (string)base[_defaultRewriter]; }
        }        

        public UrlRewriterSettingsCollection Rewriters
        {
            get { return (UrlRewriterSettingsCollection)base[_rewriters]; }
        }



        /// <summary>
        /// Only the two properties added in the constructor are declared for the section.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }
    }
}
