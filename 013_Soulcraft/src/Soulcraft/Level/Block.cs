namespace Soulcraft.Level
{
    using System.Collections.Generic;
    using Delta.Utilities.Datatypes;
    using Soulcraft.Entities;

    /// <summary>
    /// Represents a block used for the level blocking system.
    /// </summary>
    public class Block
    {
        /// <summary>
        /// The parent level of the block instance
        /// </summary>
        private SoulcraftLevel parentLevel;

        /// <summary>
        /// A list of all the entities within this block.
        /// </summary>
        private List<BaseEntity> entityList;

        /// <summary>
        /// Initializes a new instance of the <see cref="Block" /> class.
        /// </summary>
        /// <param name="parentLevel">The parent level.</param>
        public Block(SoulcraftLevel parentLevel)
        {
            this.parentLevel = parentLevel;
            this.entityList = new List<BaseEntity>();
        }

        /// <summary>
        /// Adds an entity to this block.
        /// </summary>
        /// <param name="entity">The entity to add.</param>
        public void Add(BaseEntity entity)
        {
            this.entityList.Add(entity);
        }

        /// <summary>
        /// Removes the entity from this block.
        /// </summary>
        /// <param name="entity">The entity to remove.</param>
        public void Remove(BaseEntity entity)
        {
            this.entityList.Remove(entity);
        }

        /// <summary>
        /// Invokes a method for every entity in this block.
        /// </summary>
        /// <param name="entityDelegate">The method that will be called for all entities.</param>
        /// <returns>True, if all entities were processed (see entityDelegate).</returns>
        public bool ForEachEntity(EntityDelegate entityDelegate)
        {
            // The delegate returns false to stop early; the result tells the caller whether the
            // walk ran to the end.
            foreach (var entity in this.entityList)
            {
                if (!entityDelegate(entity))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Invokes a method for a every entity in a specific area represented by the position and
        /// a radius.
        /// </summary>
        /// <param name="entityDelegate">The method that will be called for all entities.</param>
        /// <param name="position">The position.</param>
        /// <param name="radius">The radius.</param>
        /// <returns>True, if all entities were processed (see entityDelegate).</returns>
        public bool ForEachEntity2D(EntityDelegate entityDelegate, Vector position, float radius)
        {
            // Distance is compared squared and only on X and Y, so height is ignored and no square
            // root is needed.
            var radiusSquare = radius * radius;
            var posX = position.X;
            var posY = position.Y;
            foreach (BaseEntity entity in this.entityList)
            {
                float distanceVectorX = entity.Position.X - posX;
                float distanceVectorY = entity.Position.Y - posY;
                // The boundary is exclusive: an entity exactly at the radius is not visited.
                if (distanceVectorX * distanceVectorX + distanceVectorY * distanceVectorY < radiusSquare)
                {
                    if (!entityDelegate(entity))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Updates all entities in this block.
        /// </summary>
        public void Tick()
        {
            // Entities that move to another block are only collected during the loop, because
            // removing from the list being iterated would throw.
            List<BaseEntity> updateBlockList = null;
            foreach (var entity in this.entityList)
            {
                entity.Tick();
                // An entity whose position maps to no block stays in this one.
                var entityBlock = this.parentLevel.GetBlockByPosition(entity.Position);
                if (entityBlock != this && entityBlock != null)
                {
                    if (updateBlockList == null)
                    {
                        updateBlockList = new List<BaseEntity>();
                    }

                    updateBlockList.Add(entity);
                    // The entity is added to its new block at once but removed from this one only
                    // after the loop, so this frame it sits in both lists.
                    entityBlock.Add(entity);
                }
            }

            if (updateBlockList != null)
            {
                foreach (var entity in updateBlockList)
                {
                    this.entityList.Remove(entity);
                }
            }
        }

        /// <summary>
        /// Draws every entity in this block in list order.
        /// </summary>
        public void Render()
        {
            foreach (var entity in this.entityList)
            {
                entity.Render();
            }
        }
    }
}
