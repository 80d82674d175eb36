/*
 * Draws outlines of 2D physics bodies for debugging. DrawDebug walks every body in Physics.Bodies,
 * skips bodies that are not 2D, and outlines circle and rectangle shapes in their DebugColor using
 * sizes read from the shape's Properties. Other shape types are not drawn.
 */
using System;
using Delta.PhysicsEngine.Enums;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Rectangle = Delta.Utilities.Datatypes.Rectangle;

namespace Delta.PhysicsEngine
{
    internal class PhysicsDebugView
    {
        public void DrawDebug()
        {

            foreach (PhysicsBody body in Physics.Bodies)
            {
                if (body.Is2D)
                {
                    Point position2D = body.Position.ToPoint();

                    PhysicsShape shape = body.Shape;

                    switch (shape.ShapeType)
                    {
                        case ShapeType.Circle:
                            // Properties holds values as object, and Convert.ToSingle accepts any
                            // numeric type stored under "radius".
                            float radius = Convert.ToSingle(shape.Properties["radius"]);
                            Circle.DrawOutline(position2D, radius, shape.DebugColor);
                            break;
                        case ShapeType.Rectangle:
                            float width = Convert.ToSingle(shape.Properties["width"]);
                            float height = Convert.ToSingle(shape.Properties["height"]);
                            // The rectangle is built at the origin, then centered on the body
                            // position and drawn rotated by the body's rotation.
                            Rect.DrawOutline(new Rectangle(0, 0, width, height) { Center = position2D }, shape.DebugColor, body.Rotation);
                            break;
                    }
                }
            }

        }
    }
}
