/*
 * Wraps an Android surface holder as OpenTK window info, so the graphics context can reach the
 * display and surface.
 */
using Android.Views;

namespace Delta.Platforms.MonoDroid
{
    [Android.Runtime.Preserve(AllMembers = true)]
    class SurfaceWindow : OpenTK.Platform.IWindowInfo
    {
        public readonly ISurfaceHolder Holder;


        public SurfaceWindow(ISurfaceHolder setHolder)
        {
            this.Holder = setHolder;
        }

        public void Dispose(){}
    }
}
