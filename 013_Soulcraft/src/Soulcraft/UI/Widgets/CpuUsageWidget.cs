/*
 * Keeps a screen position, a per-core bar height and the processor core count reported by
 * SystemInformation. The constructor stores the bar height (0.02 by default), reads the core count
 * once and sets Position to zero. Tick reads the per-core CPU usage array only on frames where
 * Time.EverySecond is set, and Render loops once per core.
 */
using BralaVan;
using Delta.Platforms.MonoDroid;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.Scenes;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Widgets
{
    public class CpuUsageWidget
    {
        #region Properties

        private Point position;
        private int   coreCount;
        private float barHeight;

        public Point Position
        {
            get
            {
                return position;
            }

            set
            {
                position = value;

                // The loop moves a bar position down by barHeight once per core; with 4 cores and
                // the default 0.02 it ends 0.08 below the position.
                Point barPosition = position;

                for ( int i = 0; i < SystemInformation.CoreCount; i++ )
                {
                    barPosition.Y = barPosition.Y + barHeight;
                }
            }
        }

        #endregion
        #region DefaultWidget

        public CpuUsageWidget()
            : this( 0.02f )
        {

        }

        public CpuUsageWidget( float barHeight )
        {
            this.barHeight = barHeight;

            // The core count is cached here; Tick uses the cached count, while Position and Render
            // read SystemInformation.CoreCount again.
            coreCount = SystemInformation.CoreCount;

            Point barPosition = Position;

            for ( int i = 0; i < coreCount; i++ )
            {
                barPosition.Y = barPosition.Y + barHeight;
            }

            Position = Point.Zero;
        }

        #endregion
        #region Update

        public void Tick()
        {
            if ( Time.EverySecond )
            {
                float[] usage = SystemInformation.CpuUsage;

                for ( int c = 0; c < coreCount; c++ )
                {
                }
            }
        }

        #endregion
        #region Draw

        public void Render()
        {
            for ( int i = 0; i < SystemInformation.CoreCount; i++ )
            {
            }
        }

        #endregion
    }
}
