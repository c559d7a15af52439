/*
 * Button used for zone verbs that never acts as a submit button. Instead it posts back to its
 * owning zone with a fixed event argument, optionally validating the "ActionPanel" group first,
 * which is the group ActionZone validates before applying changes.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI
{
	public class ModuleVerbButton : Button
	{
		private WebZone _owner = null;
		private string _eventArgument = null;
        private bool _validate = false;

		/// <summary>
		/// Fixed to false; assigning any value throws InvalidOperationException.
		/// </summary>
		public override bool UseSubmitBehavior
		{
			get { return false; }
			set { throw new InvalidOperationException(); }
		}

		public ModuleVerbButton(WebZone owner, string eventArgument)
            : this (owner, eventArgument, false)
		{}

        public ModuleVerbButton(WebZone owner, string eventArgument, bool validate)
		{
			_owner = owner;
			_eventArgument = eventArgument;
            _validate = validate;
		}

		protected override PostBackOptions GetPostBackOptions()
		{
            PostBackOptions options = null;
			// Without an owner or a non-empty argument, the button falls back to its normal
			// postback options.
			if (_owner != null && ! String.IsNullOrEmpty(_eventArgument))
			{
				options = new PostBackOptions(_owner, _eventArgument);
				options.ClientSubmit = true;
			}
			else
			{
				options = base.GetPostBackOptions();
			}

            if (_validate)
            {
                options.PerformValidation = true;
                options.ValidationGroup ="ActionPanel";
            }

            return options;
		}
	}
}
