/*
 * Defines two module verbs, Close and Apply. Each passes its own name to the ModuleVerb base and
 * supplies fixed default text and a description for the action panel.
 */
using System;

namespace WelriNo.Core.UI.Actions.Verbs
{
    internal class CloseVerb : ModuleVerb
    {
        protected override String DefaultText
        {
            get
            {
                return "Close";
            }
        }

        protected override String DefaultDescription
        {
            get
            {
                return "Closes the action panel.";
            }
        }

        public CloseVerb()
            : base("Close")
        {
        }
    }

    /// <summary>
    /// Differs from Close only in its name, text and description.
    /// </summary>
    internal class ApplyVerb : ModuleVerb
    {
        protected override String DefaultText
        {
            get
            {
                return "Apply";
            }
        }

        protected override String DefaultDescription
        {
            get
            {
                return "Applies changes made in the action panel.";
            }
        }

        public ApplyVerb()
            : base("Apply")
        {
        }
    }
}
