/*
 * Contract for the application window. It exposes the native window and viewport handles, the
 * viewport's pixel size and offset, focus and cursor state, event pumping, closing, and simple
 * dialogs. The Singleton attribute is applied, and Preserve with AllMembers set keeps every member
 * from being removed by the Android linker.
 */
using System;
using Android.Runtime;
using Delta.Utilities.Datatypes;
using BralaVan.Dynamic.Attributes;

namespace BralaVan.Dynamic
{
    [Singleton, Preserve(AllMembers = true)]
    public interface IWindow
    {
        IntPtr Handle { get; }
        string Title { get; set; }
        string Icon { set; }
        Point Location { get; }
        IntPtr ViewportHandle { get; }
        Point ViewportOffset { get; }
        int ViewportPixelWidth { get; }
        int ViewportPixelHeight { get; }

        void Resize(int newWidth, int newHeight);
        bool IsFocused { get; }
        bool IsCursorVisible { get; }
        event RunDelegate ResizeEvent;

        void HandlePlatformEvents();
        void Close();
        void ShowCursor();
        void HideCursor();

        bool ShowErrorDialog(string message);
        void ShowWarningDialog(string message);
        void OpenWebsite(string url);
    }
}
