/*
 * Bit flags selecting which debug output categories are shown; combine them with bitwise OR, and
 * None selects none.
 */
using System;
using Delta.Utilities.Datatypes;

namespace BralaVan.Dynamic
{
    [Flags]
    public enum DebugMode
    {
        None = 0,
        Fps = 1,
        Modules = 2,
        System = 4,
        Physics = 8,
        UI = 16,
        Simulator = 32,
        Text = 512,
    }
}
