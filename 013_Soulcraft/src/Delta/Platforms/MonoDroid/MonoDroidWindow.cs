/*
 * Adapts the Android activity to the engine's IWindow. Size, focus, handle and background color
 * are read from or pushed to MonoDroidActivity and its game view, while cursor, icon and
 * event-pumping members do nothing. Static delegate fields hold the input hooks for touch, key and
 * generic motion events. A license check callback alongside stores the signed license data in
 * MonoDroidActivity and clears its running flag when the check ends.
 */
using System;
using System.Security;

using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Net;
using Android.Views;

using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Keycode = Android.Views.Keycode;
using KeyEvent = Android.Views.KeyEvent;

namespace Delta.Platforms.MonoDroid
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MonoDroidWindow : IWindow
    {
        /// <summary>
        /// Handler signatures for the static input hooks below, each returning bool; every hook
        /// starts out null.
        /// </summary>
        public delegate bool KeyEventHandler(Keycode keyCode, KeyEvent e);
        public delegate bool TouchEventHandler(MotionEvent e);
        public delegate bool GenericMotionEventHandler(MotionEvent e);
        public static TouchEventHandler TouchEvent = null;
        public static KeyEventHandler KeyDownEvent = null;
        public static KeyEventHandler KeyUpEvent = null;
        public static GenericMotionEventHandler GenericMotionEvent = null;

        private string cachedTitle = "";
        /// <summary>
        /// Same value as ViewportHandle, which is the game view's handle.
        /// </summary>
        public IntPtr Handle { get { return ViewportHandle; } }

        public string Title {
            get {
                return cachedTitle;
            }
            set {
                
            }
        }
        public string Icon {
            set {
               
            }
        }
        public bool IsCursorVisible {
            get {
                return false;
            }
        }
        public Point Location {
            get {
                return Point.Zero;
            }
        }


        /// <summary>
        /// Gets the surface handle of the drawing surface (the OpenTKView).
        /// </summary>
        public IntPtr ViewportHandle {
            get { return MonoDroidActivity.OurGameView.Handle; }
        }

        /// <summary>
        /// Gets the offset of the drawing surface (the OpenTKView).
        /// </summary>
        public Point ViewportOffset {
            get { return Point.Zero; }
        }

        /// <summary>
        /// Gets the pixel-based width of the drawing surface.
        /// </summary>
        public int ViewportPixelWidth {
            // Width and height come from MonoDroidActivity.DisplaySize cast to int, so any
            // fraction is dropped.
            get { return (int)MonoDroidActivity.DisplaySize.Width; }
        }

        /// <summary>
        /// Gets the pixel-based height of the drawing surface.
        /// </summary>
        public int ViewportPixelHeight {
            get { return (int)MonoDroidActivity.DisplaySize.Height; }
        }

        public Boolean IsFocused
        {
            get
            {
                // Reports whether the activity window currently holds focus.
                return MonoDroidActivity.Current.HasWindowFocus;
            }
        }

        private Color backgroundColor;
        public Color BackgroundColor {
            get { return backgroundColor; }
            set {
                // Only a changed color is pushed to the view.
                if (backgroundColor != value)
                {
                    backgroundColor = value;
                    // Channels from 0 to 1 are scaled to 0 to 255 and truncated, so 0.5 becomes
                    // 127 and 1.0 becomes 255.
                    MonoDroidActivity.OurGameView.SetBackgroundColor(Android.Graphics.Color.Argb((int)(value.A * 255), (int)(value.R * 255), (int)(value.G * 255), (int)(value.B * 255)));
                }
            }
        }

#region Public Methods

        public event RunDelegate ResizeEvent;

        public MonoDroidWindow() { }

        /// <summary>
        /// The new size is ignored; subscribers to ResizeEvent are only told that a resize
        /// happened.
        /// </summary>
        public void Resize(int newWidth, int newHeight) {
            if (ResizeEvent != null) {
                ResizeEvent();
            }
        }

        public void HandlePlatformEvents() {
            // nothing to do here
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        public void Close() {
            // Closing the window quits the whole activity.
            MonoDroidActivity.Quit();
        }

        /// <summary>
        /// Shows the cursor over the window
        /// </summary>
        public void ShowCursor() {
            // nothing to do here
        }

        /// <summary>
        /// Hides the cursor over the window
        /// </summary>
        public void HideCursor() {
            // nothing to do here
        }

        /// <summary>
        /// Shows a dialog containing the error, then returns true.
        /// </summary>
        /// <param name="message">The error message to display.</param>
        public bool ShowErrorDialog(string message) {
            // The message becomes the dialog title, and the dialog closes on a touch outside it.
            Dialog dialog = new Dialog(MonoDroidActivity.CurrentContext);
            dialog.SetTitle(message);
            dialog.SetCanceledOnTouchOutside(true);
            dialog.Show();
            // Returns true as soon as the dialog is shown, without waiting for the user.
            return true;
        }

        /// <summary>
        /// Shows a dialog containing a warning.
        /// </summary>
        public void ShowWarningDialog(string message) {
            Dialog dialog = new Dialog(MonoDroidActivity.CurrentContext);
            dialog.SetTitle(message);
            dialog.SetCanceledOnTouchOutside(true);
            dialog.Show();
        }

        public void OpenWebsite(string url) {
            // ACTION_VIEW with the parsed URI lets the system choose a handler; the using block
            // disposes the managed Intent wrapper after StartActivity returns.
            using (Intent intent = new Android.Content.Intent(Intent.ActionView)) {
                intent.SetData(Android.Net.Uri.Parse(url));
                MonoDroidActivity.Current.StartActivity(intent);
            }
        }
#endregion
    }
    /// <summary>
    /// Receives license verification results and hands them to MonoDroidActivity.
    /// </summary>
    public class PaidPlatformCheckerCallback : LicenseVerificationLibrary.ILicenseCheckerCallback
    {
        LicenseVerificationLibrary.Policy.ApkExpansionPolicy policy;
        public PaidPlatformCheckerCallback(LicenseVerificationLibrary.Policy.ApkExpansionPolicy policy)
        {
            this.policy = policy;
        }

        #region ILicenseCheckerCallback implementation

        public void Allow(LicenseVerificationLibrary.PolicyServerResponse reason, string signedData, string signature)
        {
            // The receipt and signature are stored only for a Licensed response, in Allow and
            // DontAllow alike.
            if (reason == LicenseVerificationLibrary.PolicyServerResponse.Licensed)
            {
                MonoDroidActivity.LicenseReceipt = signedData;
                MonoDroidActivity.LicenseSignature = signature;
            }
            // Each callback ends the check by clearing this flag, whatever the outcome.
            MonoDroidActivity.LicenseCheckRunning = false;
        }

        public void ApplicationError(LicenseVerificationLibrary.CallbackErrorCode errorCode)
        {
            // An error stores no receipt; it only ends the check.
            MonoDroidActivity.LicenseCheckRunning = false;
        }

        public void DontAllow(LicenseVerificationLibrary.PolicyServerResponse reason, string signedData, string signature)
        {
            if (reason == LicenseVerificationLibrary.PolicyServerResponse.Licensed)
            {
                MonoDroidActivity.LicenseReceipt = signedData;
                MonoDroidActivity.LicenseSignature = signature;
            }
            MonoDroidActivity.LicenseCheckRunning = false;
        }

        #endregion
    }
}
