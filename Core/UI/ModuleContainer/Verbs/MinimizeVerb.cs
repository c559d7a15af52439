namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
	/// <summary>
	/// Provides a verb relating to the minimize operation on a module.
	/// </summary>
	internal class MinimizeVerb : ModuleVerb
	{
		/// <summary>
		/// Returns 'Minimize'.
		/// </summary>
		/// <value>A default text</value>
		protected override string DefaultText
		{
			get
			{
				return "Minimize";
			}
		}

		/// <summary>
		/// Returns 'Minimizes {0}'
		/// </summary>
		/// <value>A default description</value>
		protected override string DefaultDescription
		{
			get
			{
				// "{0}" is a format placeholder. It reaches the user unchanged unless a consumer
				// formats it with the module name.
				return "Minimizes {0}";
			}
		}

		/// <summary>
		/// A fixed ID of "Minimize" makes the verb identifiable in event arguments.
		/// </summary>
		public MinimizeVerb()
			: base("Minimize")
		{
		}
	}
}
