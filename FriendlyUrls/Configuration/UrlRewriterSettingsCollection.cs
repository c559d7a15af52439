/*
 * Holds the configured rewriter entries keyed by their name. It makes a fresh settings element for
 * each entry read and lets callers fetch one by name.
 */
using System.Configuration;

namespace WelriNo.FriendlyUrls.Configuration
{
    [ConfigurationCollection(typeof(UrlRewriterSettings))]
    public class UrlRewriterSettingsCollection : ConfigurationElementCollection
    {
        public UrlRewriterSettings this[string name]
        {
            // BaseGet gives null for an unknown name, which UrlRewriter.Instance checks.
            get { return (UrlRewriterSettings)BaseGet(name); }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((UrlRewriterSettings)element).Name;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new UrlRewriterSettings();
        }
    }
}
