/*
 * Handler signature that receives one Command of T.
 */
using Delta.Utilities.Helpers.Threading;

namespace Delta.Utilities.Helpers.Threading
{
    public delegate void HandleCommandDelegate<T>(Command<T> cmd);
}
