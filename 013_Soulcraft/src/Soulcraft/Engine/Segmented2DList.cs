/*
 * Spatial grid that files positioned items into square blocks, so range walks and nearest searches
 * look only at nearby blocks instead of every item. When built with bounds, the grid exists at
 * once and items are filed as they are added. When built with only a block size, items and their
 * bounding box are gathered until ProcessContentAndFixSegments builds the grid from that box and
 * files them. Positions outside the grid are clamped into the edge blocks. Items are not moved
 * when their positions change, unless a ForEach overload is called with updateItemSegment.
 */
using Delta.Utilities.Helpers;
using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using System.Linq;

namespace Soulcraft.Engine
{
    /// <summary>
    /// The class constraint lets FindNearest return null when nothing qualifies, and IPosition
    /// supplies the position that picks each item's block.
    /// </summary>
    public class Segmented2DList<T> where T : class, IPosition
    {
        public delegate bool ItemDelegate(T item);

        /// <summary>
        /// Counts only items filed into blocks; items still waiting in unprocessedList are not
        /// included.
        /// </summary>
        public int Count { get; private set; }
        private readonly float BlockSize;
        /// <summary>
        /// Offsets positions by half a block, so block i covers min + (i - 0.5) * BlockSize up to
        /// min + (i + 0.5) * BlockSize.
        /// </summary>
        private readonly float BlockSizeHalf;

        /// <summary>
        /// Row-major grid: the block for column x and row y is at x + y * width.
        /// </summary>
        private List<T>[] segments;

        private int segmentCount;
        private int width;
        private int height;
        private Vector minPosition;
        private Vector maxPosition;
        /// <summary>
        /// Negated minimum corner, so adding it makes positions relative to the grid's origin.
        /// </summary>
        private Vector positionOffset;

        // initialization process stuff
        private List<T> unprocessedList;
        /// <summary>
        /// False while items are only being gathered; until it turns true, segments is not created
        /// and the query methods cannot be used.
        /// </summary>
        private bool contentProcessed;

        /// <summary>
        /// Deferred mode: bounds are unknown, so Add only gathers items until
        /// ProcessContentAndFixSegments is called.
        /// </summary>
        public Segmented2DList(float blockSize)
        {
            BlockSize = blockSize;
            BlockSizeHalf = BlockSize / 2;
            contentProcessed = false;
            unprocessedList = new List<T>();
        }

        /// <summary>
        /// Fixed-bounds mode: the grid is built now and unprocessedList is never created, because
        /// Add files items straight away.
        /// </summary>
        public Segmented2DList(float blockSize, Vector minPosition, Vector maxPosition)
        {
            BlockSize = blockSize;
            BlockSizeHalf = BlockSize / 2;
            contentProcessed = true;
            this.minPosition = minPosition;
            this.maxPosition = maxPosition;
            InitializeSegments();
        }

        private void InitializeSegments()
        {
            positionOffset = -minPosition;

            Vector sizeVector = maxPosition - minPosition;

            // At least one block per axis, so a zero-sized area still gets a 1x1 grid; a size of
            // 25 with BlockSize 10 gives ceil(2.5) = 3 columns.
            width = MathHelper.Max(1, MathHelper.Ceiling(sizeVector.X / BlockSize));
            height = MathHelper.Max(1, MathHelper.Ceiling(sizeVector.Y / BlockSize));
            segmentCount = width * height;

            segments = new List<T>[segmentCount];

            for (int i = 0; i < segmentCount; i++)
            {
                segments[i] = new List<T>();
            }
        }

        /// <summary>
        /// Must run once after the gathering Adds and before Remove, ForEach or FindNearest, since
        /// those need the blocks it creates.
        /// </summary>
        public void ProcessContentAndFixSegments()
        {
            // reminder: contentProcessed was initialized with false
            if (contentProcessed)
            {
                // Warn that this suppport is removed for now.
                Log.Warning("Tried to process Segmented2DList nodes more than once. this is currently not supported.");
            }
            // Set before the loop below so that its Add calls file items into blocks instead of
            // gathering them again.
            contentProcessed = true;

            InitializeSegments();

            // add the previously collected items again to the right segments.
            foreach (T item in unprocessedList)
            {
                Add(item);
            }

            unprocessedList.Clear();
            // Ends deferred mode; from now on Add files each item directly.
            unprocessedList = null;
        }

        public void Add(T item)
        {
            Vector position = item.Position;

            /*
             * read this:
             * 
             * If the content of this class was not processed yes, 
             * we save in this instance until it has been processed
             * so that this list afterwards has the right size.
             */
            if (!contentProcessed)
            {
                // The first item seeds the box so the starting values don't widen it; items at
                // (5,5) and then (2,8) give min (2,5) and max (5,8).
                if (unprocessedList.Count <= 0)
                {
                    minPosition = position;
                    maxPosition = position;
                }
                minPosition = Vector.Min(position, minPosition);
                maxPosition = Vector.Max(position, maxPosition);

                unprocessedList.Add(item);
                return;
            }

            // The block index is clamped, so an item outside the bounds lands in the nearest edge
            // block.
            int segmentX = GetSegmentX(position.X);
            int segmentY = GetSegmentY(position.Y);

            segments[segmentX + (segmentY * width)].Add(item);
            Count++;
        }

        /// <summary>
        /// The block is found from the item's current position, so an item must be removed while it
        /// is still at the position it was filed under. Otherwise it is not found there, nothing is
        /// removed and Count stays the same.
        /// </summary>
        public void Remove(T item)
        {
            Vector position = item.Position;
            int segmentX = GetSegmentX(position.X);
            int segmentY = GetSegmentY(position.Y);

            if (segments[segmentX + (segmentY * width)].Remove(item))
            {
                Count--;
            }
        }

        private int GetSegmentX(float x)
        {
            // With BlockSize 10 and minimum x 0: x 4.9 gives (4.9 + 5) / 10 = 0.99, block 0; x 5
            // gives block 1; x 14.9 is still block 1.
            return MathHelper.Clamp((int)((x + positionOffset.X + BlockSizeHalf) / BlockSize), 0, width - 1);
        }

        private int GetSegmentY(float y)
        {
            return MathHelper.Clamp((int)((y + positionOffset.Y + BlockSizeHalf) / BlockSize), 0, height - 1);
        }

        /// <summary>
        /// Walks every block row by row and stops, returning false, as soon as the delegate returns
        /// false.
        /// </summary>
        public bool ForEach(ItemDelegate itemDelegate)
        {
            return ForEach(itemDelegate, false);
        }

        /// <summary>
        /// With updateItemSegment, items whose position maps to a different block after the
        /// delegate has run are moved there at the end of the walk. If the delegate stops the walk
        /// early, items already collected stay where they were.
        /// </summary>
        public bool ForEach(ItemDelegate itemDelegate, bool updateItemSegment)
        {
            List<T> segment;
            List<T> copiedSegment = new List<T>();
            List<T> changedItems = new List<T>();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    segment = segments[x + (y * width)];
                    foreach (T item in segment)
                    {
                        if (!itemDelegate(item))
                        {
                            return false;
                        }

                        if (updateItemSegment)
                        {
                            if (GetSegmentX(item.Position.X) != x ||
                                GetSegmentY(item.Position.Y) != y)
                            {
                                copiedSegment.Add(item);
                                changedItems.Add(item);
                            }
                        }

                    }
                    // Removal waits until the block's foreach is done, because changing a List
                    // while enumerating it throws.
                    foreach (T item in copiedSegment)
                    {
                        if (segment.Remove(item))
                        {
                            Count--;
                        }
                    }
                    copiedSegment.Clear();
                }
            }

            // Moved items are re-added only after the whole walk, so an item moved into a block
            // not yet visited is not passed to the delegate twice.
            foreach (T item in changedItems)
            {
                Add(item);
            }

            return true;
        }

        /// <summary>
        /// Keep in mind that the ForEachInRangeDelegate process all items in quadratic range.
        /// So items in the corners are also processed, even if they are not in circle range.
        /// </summary>
        /// <param name="itemDelegate">Delegate to process items.</param>
        /// <param name="position">Center location.</param>
        /// <param name="radius">Circle radius (Quadratic will be processed. Look on method explains)</param>
        public bool ForEach(ItemDelegate itemDelegate, Vector position, float radius)
        {
            return ForEach(itemDelegate, position, radius, false);
        }


        /// <summary>
        /// Keep in mind that the ForEachInRangeDelegate process all items in quadratic range.
        /// So items in the corners are also processed, even if they are not in circle range.
        /// </summary>
        /// <param name="itemDelegate">Delegate to process items.</param>
        /// <param name="position">Center location.</param>
        /// <param name="radius">Circle radius (Quadratic will be processed. Look on method explains)</param>
        public bool ForEach(ItemDelegate itemDelegate, Vector position, float radius, bool updateItemSegment)
        {
            // Compared with squared distances below, so no square root is needed per item.
            float radiusSquare = radius * radius;

            int segmentX;
            int segmentY;

            // Block range that covers the square around position. With BlockSize 10, minimum 0,
            // position (23,7) and radius 5, columns run from 2 to 3 and rows from 0 to 1.
            int xMin = MathHelper.Max(0, GetSegmentX(position.X - radius));
            int yMin = MathHelper.Max(0, GetSegmentY(position.Y - radius));

            int xMax = MathHelper.Min(width - 1, GetSegmentX(position.X + radius));
            int yMax = MathHelper.Min(height - 1, GetSegmentY(position.Y + radius));

            List<T> segment;
            List<T> copiedSegment = new List<T>();
            List<T> changedItems = new List<T>();

            for (segmentY = yMin; segmentY <= yMax; segmentY++)
            {
                for (segmentX = xMin; segmentX <= xMax; segmentX++)
                {
                    segment = segments[segmentX + (segmentY * width)];
                    foreach (T item in segment)
                    {
                        // Only items within the circle reach the delegate; the block range limits
                        // which items are examined.
                        if (Vector.DistanceSquared(item.Position, position) <= radiusSquare)
                        {
                            if (!itemDelegate(item))
                            {
                                return false;
                            }
                        }


                        // The block check runs for every examined item, whether or not it was
                        // inside the circle.
                        if (updateItemSegment)
                        {
                            if (GetSegmentX(item.Position.X) != segmentX ||
                                GetSegmentY(item.Position.Y) != segmentY)
                            {
                                copiedSegment.Add(item);
                                changedItems.Add(item);
                            }
                        }

                    }

                    foreach (T item in copiedSegment)
                    {
                        if (segment.Remove(item))
                        {
                            Count--;
                        }
                    }
                    copiedSegment.Clear();
                }
            }


            foreach (T item in changedItems)
            {
                Add(item);
            }

            return true;
        }

        /// <summary>
        /// No distance limit: returns null only when the grid holds no items.
        /// </summary>
        public T FindNearest(Vector position)
        {
            return FindNearest(position, float.PositiveInfinity);
        }

        /// <summary>
        /// Searches the position's own block first, then its up to eight neighbours, and scans
        /// every block only if those held nothing within range. maxDistance is compared with
        /// squared distances, so a value of 100 admits items up to 10 units away.
        /// </summary>
        public T FindNearest(Vector position, float maxDistance)
        {
            // -1 means nothing found yet, since squared distances are never negative.
            float nearest = -1;
            float current;

            int startX = GetSegmentX(position.X);
            int startY = GetSegmentY(position.Y);

            List<T> segment = segments[startX + (startY * width)];

            T best = null;

            foreach (T item in segment)
            {
                current = Vector.DistanceSquared(position, item.Position);
                if ((nearest < 0) || (current < nearest))
                {
                    if (current <= maxDistance)
                    {
                        best = item;
                        nearest = Vector.DistanceSquared(position, item.Position);

                        // An item exactly at the position cannot be beaten, so the search ends
                        // here.
                        if (item.Position == position)
                        {
                            return best;
                        }
                    }

                }
            }

            // Look at the surrounding segments
            int xMin = MathHelper.Max(0, startX - 1);
            int yMin = MathHelper.Max(0, startY - 1);

            int xMax = MathHelper.Min(width - 1, startX + 1);
            int yMax = MathHelper.Min(height - 1, startY + 1);

            for (int y = yMin; y <= yMax; y++)
            {
                for (int x = xMin; x <= xMax; x++)
                {
                    if (startX == x && startY == y)
                    {
                        continue;
                    }

                    segment = segments[x + (y * width)];

                    foreach (T item in segment)
                    {
                        current = Vector.DistanceSquared(position, item.Position);
                        if ((nearest < 0) || (current < nearest))
                        {
                            if (current <= maxDistance)
                            {
                                best = item;
                                nearest = Vector.DistanceSquared(position, item.Position);
                            }
                        }
                    }

                }
            }

            // Can we skip the search on the whole if we already found one?
            if (best != null)
            {
                // Returns the best item from the 3x3 block neighbourhood without looking at blocks
                // farther away.
                return best;
            }

            // We didn't find one, so we look through the whole list.
            for (int index = 0; index < segmentCount; index++)
            {
                segment = segments[index];

                foreach (T item in segment)
                {
                    current = Vector.DistanceSquared(position, item.Position);
                    if ((nearest < 0) || (current < nearest))
                    {
                        if (current <= maxDistance)
                        {
                            best = item;
                            nearest = Vector.DistanceSquared(position, item.Position);
                        }
                    }
                }
            }

            return best;
        }
    }
}
