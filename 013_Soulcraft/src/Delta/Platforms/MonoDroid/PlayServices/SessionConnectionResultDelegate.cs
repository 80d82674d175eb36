/*
 * Declares a callback that receives the GoogleSignInAccount from a session connection.
 */
using Android.Gms.Auth.Api.SignIn;

namespace Delta.Platforms.MonoDroid.PlayServices
{
    public delegate void SessionConnectionResultDelegate(GoogleSignInAccount account);
}
