using System.Web.UI;

// The scripts and images the core's controls ask for through ClientScriptManager.
[assembly: WebResource("WelriNo.Core.UI.ModuleContainer.Containers.js", "text/javascript")]
[assembly: WebResource("WelriNo.Core.UI.ModuleContainer.PopitMenu.js", "text/javascript")]
[assembly: WebResource("WelriNo.Core.UI.ModuleContainer.ChevronDown.gif", "image/gif")]
[assembly: WebResource("WelriNo.Core.UI.ModuleEditor.Plus.gif", "image/gif")]
[assembly: WebResource("WelriNo.Core.UI.ModuleEditor.Minus.gif", "image/gif")]
