/*
 * Contract for a type that exposes its list of Action objects.
 */
using System;
using System.Collections.Generic;

namespace WelriNo.Core.UI.Actions
{
    public interface IActionProvider
    {
        List<Action> Actions { get; }
    }
}
