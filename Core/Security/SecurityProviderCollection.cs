/*
 * Typed provider collection that accepts only SecurityProvider instances, so the name indexer's
 * cast back to SecurityProvider cannot fail for anything stored through Add.
 */
namespace WelriNo.Core.Security
{
using System;
using System.Configuration.Provider;

    public class SecurityProviderCollection : ProviderCollection {

        public SecurityProvider this[string name] 
        {
            get { return (SecurityProvider)base[name]; }
        }

        /// <summary>
        /// Null and any other ProviderBase subtype are both rejected with ArgumentException.
        /// </summary>
        public override void Add(ProviderBase provider) {
            if (provider == null)
                throw new ArgumentException("provider");

            if (!(provider is SecurityProvider))
                throw new ArgumentException("provider");

            base.Add(provider);
        }

        public void CopyTo(SecurityProvider[] array, int index) 
        {
            base.CopyTo(array, index);
        }
    }
}
