/*
 * Converts vectors, rotation matrices and bounding boxes between the engine's datatypes and
 * Jitter's, for JitterBody and JitterPhysicsManager. Each overload is picked by its argument type.
 */
using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Jitter.LinearMath;
using JitterBoundingBox = Jitter.LinearMath.JBBox;
using Matrix = Delta.Utilities.Datatypes.Matrix;
using Vector = Delta.Utilities.Datatypes.Vector;

namespace Delta.PhysicsEngine.Jitter
{
    class JitterDatatypesMapping
    {
        public static Matrix Convert(JMatrix matrix)
        {
            // The 3x3 rotation goes into a 4x4 matrix with zero translation and 1 in the
            // bottom-right corner.
            return new Matrix(
                matrix.M11, matrix.M12, matrix.M13, 0,
                matrix.M21, matrix.M22, matrix.M23, 0,
                matrix.M31, matrix.M32, matrix.M33, 0,
                0, 0, 0, 1);
        }

        public static JMatrix Convert(Matrix matrix)
        {
            // Only the upper-left 3x3 is copied, so any translation part is dropped. Assigning all
            // nine fields meets the definite-assignment rule for the struct without calling new.
            JMatrix jmatrix;
            jmatrix.M11 = matrix.M11;
            jmatrix.M12 = matrix.M12;
            jmatrix.M13 = matrix.M13;
            jmatrix.M21 = matrix.M21;
            jmatrix.M22 = matrix.M22;
            jmatrix.M23 = matrix.M23;
            jmatrix.M31 = matrix.M31;
            jmatrix.M32 = matrix.M32;
            jmatrix.M33 = matrix.M33;
            return jmatrix;
        }

        public static JVector Convert(Vector vector)
        {
            return new JVector(vector.X, vector.Y, vector.Z);
        }

        public static Vector Convert(JVector vector)
        {
            return new Vector(vector.X, vector.Y, vector.Z);
        }
        
        public static BoundingBox Convert(JitterBoundingBox jitterBBox)
        {
            // Both corners are converted component by component; Min and Max are neither reordered
            // nor checked.
            return new BoundingBox(Convert(jitterBBox.Min), Convert(jitterBBox.Max));
        }
        
        }
}
