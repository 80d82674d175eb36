/*
 * Declares the callback signatures for the Android activity layer: activity create and destroy,
 * back and home button presses, activity results and sign-in. None of them return data except the
 * result variant below.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Delta.Graphics;
using Delta.Multimedia.BaseOpenAL;
using Delta.Utilities.Helpers;

namespace Delta.Platforms.MonoDroid
{
    public delegate void ActivityCreate();
    public delegate void ActivityDestroy();
    public delegate void BackButtonPressed();
    public delegate void HomeButtonPressed();
    public delegate void ActivityResultDelegate(int requestCode, Result resultCode, Intent data);
    /// <summary>
    /// Takes the same request code, Result and Intent as ActivityResultDelegate but returns a bool
    /// to its caller.
    /// </summary>
    public delegate bool ResultActivityResultDelegate(int requestCode, Result resultCode, Intent data);
    public delegate void SignInDelegate();
}
