namespace WelriNo.Core.Security.Configuration
{
    using System;
    using System.Configuration;
    using System.ComponentModel;

    /// <summary>
    /// Encapsulates the security configuration settings.
    /// </summary>
    public class SecuritySection : ConfigurationSection
    {
        //propertynames
        private static readonly ConfigurationProperty _defaultProvider;
        private static readonly ConfigurationProperty _providers;

        private static ConfigurationPropertyCollection _properties;

        #region Properties

        ///<overloads>Gets or sets the name of the default configuration provider.</overloads>
        ///<summary>
        ///Gets or sets the name of the default configuration provider.
        ///</summary>
        ///<returns>
        ///A <see cref="T:System.String"/> that contains the default configuration provider name.
        ///</returns>
        [StringValidator(MinLength = 1), ConfigurationProperty("defaultProvider", DefaultValue = null)]
        public string DefaultProvider
        {
            get { return (string)this[_defaultProvider]; }
            set { this[_defaultProvider] = value; }
        }

        ///<summary>
        ///Gets the collection of configured providers.
        ///</summary>
        ///<returns>
        ///The <see cref="T:System.Configuration.ProviderSettingsCollection"/> of configured providers.
        ///</returns>
        [ConfigurationProperty("providers")]
        public ProviderSettingsCollection Providers
        {
            get { return (ProviderSettingsCollection)this[_providers]; }
        }

        #endregion

        static SecuritySection()
        {
            //null property
            _defaultProvider = null;
            _providers = null;
            _properties = null;

            //initialize the properties
            _providers = new ConfigurationProperty("providers", typeof(ProviderSettingsCollection), null, ConfigurationPropertyOptions.None);

            // Declared with a null default, so defaultProvider reads null when the attribute is
            // left out of the configuration.
            _defaultProvider = new ConfigurationProperty("defaultProvider", typeof(string), null, ConfigurationPropertyOptions.None);

            //create the collection
            _properties = new ConfigurationPropertyCollection();
            _properties.Add(_defaultProvider);
            // Only properties added to this collection are read from the configuration; Properties
            // returns it.
            _properties.Add(_providers);
        }

        //gets the property collection
        /// <summary>
        /// Gets the <see cref="T:System.Configuration.ConfigurationPropertyCollection"/> collection of 
        /// configuration properties for the <see cref="SecuritySection"/> class.
        /// </summary>
        /// <returns>The <see cref="T:System.Configuration.ConfigurationPropertyCollection"/>
        /// collection of configuration properties for the <see cref="T:System.Configuration.ConfigurationSection"/> class.
        /// </returns>
        protected override ConfigurationPropertyCollection Properties
        {
            // The static collection is shared by every instance of the section.
            get { return _properties; }
        }
    }
}
