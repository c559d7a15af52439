/*
 * Editor zone whose parts can be toggled between normal and minimized through "minimize:" postback
 * arguments, optionally contracting the other parts when one is toggled. Both options sit in view
 * state, with defaults ContractAll and Collapse. Each part's chrome is produced by
 * CollapsibleEditorChrome.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls.WebParts;


namespace WelriNo.Core.UI.ModuleEditor
{
    /// <summary>
    /// Collapsible editing zone that supports minimize and contraction on EditorParts
    /// </summary>
    public class CollapsibleEditorZone : EditorZone
    {
        [Category("Behavior")]
        [DefaultValue(CollapseStyle.ContractAll)]
        [Description("Indicates what happens to other EditorParts when an EditorPart expands.")]

        public CollapseStyle CollapseStyle
        {
            get
            {
                CollapseStyle collapseStyle = CollapseStyle.ContractAll;

                // Falls back to ContractAll when nothing has been stored.
                if (ViewState["CollapseStyle"] != null)
                {
                    collapseStyle = (CollapseStyle)ViewState["CollapseStyle"];
                }
                return collapseStyle;
            }
            set
            {
                ViewState["CollapseStyle"] = value;
            }
        }

        [Category("Behavior")]
        [DefaultValue(CollapseBehavior.Collapse)]
        [Description("Indicates whether the editor uses collapsing behavior for EditorParts.")]

        public CollapseBehavior CollapseBehavior
        {
            get
            {
                CollapseBehavior collapseBehavior = CollapseBehavior.Collapse;

                if (ViewState["CollapseBehavior"] != null)
                {
                    collapseBehavior = (CollapseBehavior)ViewState["CollapseBehavior"];
                }
                return collapseBehavior;
            }
            set
            {
                ViewState["CollapseBehavior"] = value;
            }
        }

        /// <summary>
        /// Every editor part is chromed by a CollapsibleEditorChrome that is given this zone.
        /// </summary>
        protected override EditorPartChrome CreateEditorPartChrome()
        {
            return new CollapsibleEditorChrome(this);
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            // If the eventArgument doesn't start with "minimize:", then we are
            // changing DisplayModes and not processing a minimize event

            if (eventArgument.StartsWith("minimize:"))
            {
                // For example, "minimize:Part2" yields "Part2", which is compared against each
                // EditorPart ID.
                string editorToMinimize = 
                    eventArgument.Substring("minimize:".Length);

                foreach (EditorPart editorPart in EditorParts)
                {
                    if (editorPart.ID == editorToMinimize)
                    {
                        // Any state other than Normal becomes Normal, so a second click restores
                        // the part.
                        if (editorPart.ChromeState
                            == PartChromeState.Normal)
                        {
                            editorPart.ChromeState =
                                PartChromeState.Minimized;
                        }
                        else
                        {
                            editorPart.ChromeState =
                                PartChromeState.Normal;
                        }
                    }
                    else  // Not the EditorPart that was clicked
                    {
                        // Other parts are minimized only when both options keep their defaults and
                        // those parts are open. Under the defaults, with Part1 normal and Part2
                        // minimized, "minimize:Part2" opens Part2 and minimizes Part1. If no ID
                        // matches, every open part is minimized.
                        if (CollapseStyle == CollapseStyle.ContractAll && 
                            editorPart.ChromeState == PartChromeState.Normal && 
                            CollapseBehavior == CollapseBehavior.Collapse)
                        {
                            editorPart.ChromeState = PartChromeState.Minimized;
                        }
                    }
                }
            }
            // The base handler runs for every argument, minimize ones included.
            base.RaisePostBackEvent(eventArgument);
        }
    }
}
