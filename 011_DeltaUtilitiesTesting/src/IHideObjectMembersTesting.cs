/*
 * Declares GetType with editor browsing disabled on the interface and its member.
 */
using System;
using System.ComponentModel;

namespace Delta.Utilities.Testing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal interface IHideObjectMembersTesting
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type GetType();
    }
}
