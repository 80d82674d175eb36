/*
 * Holds two bodies that share one type parameter, kept as Body1 and Body2 in constructor argument
 * order.
 */
using WelveVio.Physics;
using Delta.Utilities.Datatypes;

namespace WelveVio.Collision
{
    class Pair<T>
    {
        public Body<T> Body1
        {
            get;
            set;
        }

        public Body<T> Body2
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves both bodies null until they are set.
        /// </summary>
        public Pair() : this(null, null) { }

        public Pair(Body<T> first, Body<T> second)
        {
            this.Body1 = first;
            this.Body2 = second;
        }
    }
}
