/*
 * Link button whose postback can be aimed at an owning web zone with a given event argument
 * instead of at the button itself, optionally validating the "ActionPanel" group first.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI
{
    public class ModuleVerbLinkButton : LinkButton
    {
        private WebZone _owner = null;
        private String _eventArgument= null;
        private Boolean _validate = false;

        public ModuleVerbLinkButton(WebZone owner, String eventArgument) 
            : this (owner, eventArgument, false)
        {
         }

        public ModuleVerbLinkButton(WebZone owner, String eventArgument, Boolean validate)
        {
            _owner = owner;
            _eventArgument = eventArgument;
            _validate = validate;
        }

        protected override PostBackOptions GetPostBackOptions()
        {
            PostBackOptions options = null;

            // Both an owner and a non-empty argument are needed; otherwise the button's ordinary
            // postback options are used.
            if (_owner != null && !String.IsNullOrEmpty(_eventArgument))
            {
                options = new PostBackOptions(_owner, _eventArgument);
                options.ClientSubmit = true;
            }
            else
            {
                options = base.GetPostBackOptions();
            }

            // When requested, validation is turned on in either case.
            if (_validate)
            {
                options.PerformValidation = true;
                options.ValidationGroup = "ActionPanel";
            }
            return options;
        }
    }
}
