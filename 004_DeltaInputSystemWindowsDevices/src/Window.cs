namespace Delta.Platforms.Windows
{
    using System.Windows.Forms;

    using Delta.Utilities.Datatypes;

    /// <summary>
    /// Hands a native window message to a listener, which may mark it handled in its Result.
    /// </summary>
    public delegate void NativeEventHandler(ref Message message);

    /// <summary>
    /// The engine's window on Windows, a form whose native messages input devices can read.
    /// </summary>
    public class Window : Form
    {
        /// <summary>
        /// Raised for every message the window receives, before the form handles it.
        /// </summary>
        public event NativeEventHandler NativeEvent;

        /// <summary>
        /// Converts a position on the desktop into pixels of the viewport, the client area.
        /// </summary>
        public Point DesktopToViewport(int x, int y)
        {
            var clientPosition = PointToClient(new System.Drawing.Point(x, y));
            return new Point(clientPosition.X, clientPosition.Y);
        }

        protected override void WndProc(ref Message message)
        {
            if (NativeEvent != null)
            {
                NativeEvent(ref message);
            }

            base.WndProc(ref message);
        }
    }
}
