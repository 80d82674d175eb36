/*
 * Redeclares GetType and ToString with EditorBrowsable Never, so editor completion lists hide
 * these object members on types that implement the interface.
 */
using System;
using System.ComponentModel;

namespace BralaVan.Dynamic
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IHideObjectMembers
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type GetType();

        [EditorBrowsable(EditorBrowsableState.Never)]
        string ToString();
    }
}
