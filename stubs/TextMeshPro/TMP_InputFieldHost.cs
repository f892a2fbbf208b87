// Stand-in for typing into a TextMesh Pro input field on the phone: the host's `type NAME TEXT...` also reaches a TMP_InputField (its text only;
// nothing listens for its end of edit). `screen` lists it through TMP_ScreenText.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using StandIn;
using UnityEngine;

namespace TMPro
{
    static class TMP_InputFieldHost
    {
#pragma warning disable CA2255 // wraps the UI host's type command (stubs/Host, registered first) before the host runs
        [ModuleInitializer]
        internal static void Init()
        {
            ConsoleHost.Commands.TryGetValue("type", out var typeInUiField);
            ConsoleHost.Commands["type"] = a =>
            {
                var go = a.Length > 0 ? Engine.AllGameObjects.LastOrDefault(g => g.name == a[0] && g.activeInHierarchy) : null;
                var field = go != null ? go.GetComponentInChildren<TMP_InputField>() : null;
                if (field == null) { typeInUiField(a); return; }
                if (!field.interactable) throw new ArgumentException("'" + a[0] + "' has no input field to type in");
                field.text = string.Join(" ", a.Skip(1));
                Engine.Step();
            };
        }
#pragma warning restore CA2255
    }
}
