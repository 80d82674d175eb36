/*
 * Keeps a set of target entities that the guided unit should be led to, and draws an arrow for
 * each one: either a 2D marker on the screen border or a 3D arrow on the ground beside the unit.
 * AddArrow registers each target once. Update, called with the guided unit, drops targets that
 * have left the level, recomputes a pathfinder route every 1.5 seconds and eases a per-target aim
 * point along that route. Render draws from that state. Clear empties arrowList and unitList
 * together, because the two must always hold the same units.
 */
using System.Collections.Generic;
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Engine;
using Delta.Rendering.Cameras;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment;
using Soulcraft.Entities.Units;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Helpers;
using Delta.Rendering.Enums;

namespace Soulcraft.Level
{
  public class HelpArrowManager
  {
    #region Private classes

    /// <summary>
    /// Per-target state: the entity pointed at, the smoothed point the ground arrow aims at, the
    /// latest route to the target with the index of the next node to follow, and a countdown until
    /// the route is recomputed.
    /// </summary>
    private class PositionType
    {
      /// <summary>
      /// Seconds between route recomputations; Update counts PathUpdateTime down by Time.Delta and
      /// recomputes the route once it reaches zero or below.
      /// </summary>
      public const float DefaultPathUpdateTime = 1.5f;

      public BaseEntity Unit;
      public Vector LastPointPosition;
      public PathNode[] PathToTarget;
      public float PathUpdateTime;
      public HelpArrowType Type;
      public bool OnEdge;
      public int PathIndex;

      public PositionType(BaseEntity unit, HelpArrowType type, bool onEdge)
      {
        // A zero countdown makes the first Update compute a route straight away.
        this.PathUpdateTime = 0;
        this.LastPointPosition = unit.Position;
        this.Unit = unit;
        this.Type = type;
        this.PathIndex = 0;
        this.OnEdge = onEdge;
      }
    }

    #endregion

    #region Private fields

    /// <summary>
    /// Both arrays are indexed by (int)HelpArrowType, so an arrow type's integer value must be 0 or
    /// 1.
    /// </summary>
    private Material2DColored[] materials2D;
    private Material3DColored[] materials3D;

    /// <summary>
    /// arrowList keeps insertion order for updating and drawing; unitList holds the same units so
    /// AddArrow can reject duplicates quickly.
    /// </summary>
    private List<PositionType> arrowList;
    private HashSet<BaseEntity> unitList;

    /// <summary>
    /// True only while every added arrow is a navigation arrow. It starts false and becomes true
    /// only through Clear; while it is true, Render pulses the alpha of the second 2D material.
    /// </summary>
    private bool onlyNavigationType;

    #endregion

    #region Properties

    public bool IsEmpty
    {
      get
      {
        return (arrowList.Count <= 0);
      }
    }
    #endregion

    public HelpArrowManager()
    {
      this.materials2D = new Material2DColored[2];
      this.materials3D = new Material3DColored[2];

      string[] materialNames = new string[2];
      // The array position of each name decides which arrow type's integer value selects that
      // material.
      materialNames[0] = "EnemyArrow";
      materialNames[1] = "AngelArrow";

      for (int i = 0; i < 2; i++)
      {
        // 2D arrows are drawn on the overlay layer so they stay above the scene; 3D arrows are
        // billboards lying in the XY plane.
        this.materials2D[i] = new Material2DColored(materialNames[i]) { DrawLayer = Delta.Rendering.Enums.RenderLayer.Overlay };
        this.materials3D[i] = new Material3DColored(materialNames[i]) { DrawLayer = Delta.Rendering.Enums.RenderLayer.Normal, billboardMode = BillboardMode.CreateInXYPlaneNoAxis };
      }

      arrowList = new List<PositionType>();
      unitList = new HashSet<BaseEntity>();
    }

    public void AddArrow(BaseEntity unit, HelpArrowType arrowType, bool onEdge)
    {
      // A unit that is already tracked is ignored, so the type and edge flag from the first call
      // are kept.
      if (unitList.Contains(unit))
      {
        return;
      }

      if (arrowType != HelpArrowType.Navigation)
      {
        onlyNavigationType = false;
      }

      arrowList.Add(new PositionType(unit, arrowType, onEdge));
      unitList.Add(unit);
    }

    public void Clear()
    {
      arrowList.Clear();
      unitList.Clear();
      onlyNavigationType = true;
    }

    public void Update(BaseUnit unit)
    {
      if ((arrowList == null) || (unit == null))
      {
        return;
      }

      // Removals are collected and applied after the loop because arrowList cannot change while it
      // is being enumerated; an arrow marked here is still updated once in this pass.
      List<PositionType> removedObjects = new List<PositionType>();

      foreach (PositionType arrow in arrowList)
      {
        if ((!arrow.Unit.IsActive) || (arrow.Unit.ParentLevel == null))
        {
          removedObjects.Add(arrow);
          unitList.Remove(arrow.Unit);
        }

        // Edge arrows are placed from the raw direction in Render, so only ground arrows need a
        // route and a smoothed aim point.
        if (!arrow.OnEdge)
        {
          // Fallback aim straight at the target, used when there is no route.
          Vector targetPosition = arrow.Unit.Position;

          // Route work only runs when the unit's level has a pathfinder; otherwise the countdown
          // is not advanced.
          if ((unit.ParentLevel != null) && (unit.ParentLevel.Pathfinder != null))
          {
            if (arrow.PathUpdateTime <= 0)
            {
              arrow.PathUpdateTime = PositionType.DefaultPathUpdateTime;

              // Every position of each active wall goes into the list passed to Find, each with
              // the value 1; the delegate returns true to keep iterating.
              List<KeyValuePair<Vector, float>> excludePathList = new List<KeyValuePair<Vector, float>>();

              unit.ParentLevel.ForEachEntity(new Segmented2DList<BaseEntity>.ItemDelegate((entity) =>
              {
                if (entity is WallEntity)
                {
                  WallEntity wall = entity as WallEntity;
                  if (wall.IsActive)
                  {
                    List<Vector> positions = wall.GetPositions();
                    foreach (Vector position in positions)
                    {
                      KeyValuePair<Vector, float> item = new KeyValuePair<Vector, float>(position, 1);
                      excludePathList.Add(item);
                    }
                  }
                }
                return true;
              }));

              arrow.PathToTarget = unit.ParentLevel.Pathfinder.Find(unit.Position, arrow.Unit.Position, excludePathList);
              // Following starts at node 1, not node 0.
              arrow.PathIndex = 1;
            }
            else
            {
              arrow.PathUpdateTime -= BralaVan.Time.Delta;
            }

            if (arrow.PathToTarget != null && arrow.PathToTarget.Length > arrow.PathIndex)
            {
              // The next node counts as reached once the unit is within a tolerance of 3 of it; at
              // most one node is advanced per call.
              if (arrow.PathToTarget[arrow.PathIndex].Position.NearlyEquals(unit.Position, 3f))
              {
                arrow.PathIndex++;
              }
            }
          }

          if (arrow.PathToTarget != null && arrow.PathToTarget.Length >= 1)
          {
            Vector lastPosition = unit.Position;

            List<float> distanceList = new List<float>();
            float distanceToTarget = 0;

            // Looks at no more than four nodes from PathIndex, summing squared leg lengths that
            // start at the unit's own position. If PathIndex is past the end of the route, the
            // list stays empty and the aim becomes the unit's position.
            for (int i = arrow.PathIndex; i < Delta.Utilities.Helpers.MathHelper.Min(arrow.PathToTarget.Length, arrow.PathIndex + 4); i++)
            {
              PathNode pathNode = arrow.PathToTarget[i];

              float dist = Vector.DistanceSquared(lastPosition, pathNode.Position);
              distanceList.Add(dist);
              distanceToTarget += dist;
              lastPosition = pathNode.Position;
            }

            int distanceListIndex = arrow.PathIndex;
            targetPosition = unit.Position;

            // Each node pulls the running point toward itself by its share of the total. Example
            // with legs of squared length 1 and 3 (total 4): the point becomes 0.25*n1 +
            // 0.75*unit, then 0.75*n2 + 0.25*that, so longer legs pull harder.
            foreach (float dist in distanceList)
            {
              float steps = dist / distanceToTarget;
              targetPosition = arrow.PathToTarget[distanceListIndex].Position * steps + targetPosition * (1f - steps);
              distanceListIndex++;
            }
          }

          // Moves the aim point 10% of the way toward the target on each call, so the arrow turns
          // gradually; the rate follows how often Update is called, not elapsed time.
          arrow.LastPointPosition = (arrow.LastPointPosition * 0.9f) + (targetPosition * 0.1f);
        }
      }

      foreach (PositionType remove in removedObjects)
      {
        arrowList.Remove(remove);
      }
    }

    public void Render(BaseUnit unit)
    {
      if (!Setup.RenderUI || (unit == null))
      {
        return;
      }

      // When only navigation arrows exist, the alpha of the second 2D material falls from 1 toward
      // 0.5 over each 500 ms and then jumps back; at 250 ms it is 0.75. The 3D material is set
      // back to white on every call.
      Color c = Color.White;
      if (onlyNavigationType)
      {
        c = new Color(1, 1, 1, 1 - (BralaVan.Time.Milliseconds % 500) / 1000f);
      }
      materials2D[1].BlendColor = c;
      materials3D[1].BlendColor = Color.White;

      foreach (PositionType arrow in arrowList)
      {
        // Points from the target toward the unit. Targets within a squared distance of 120 (about
        // 11 units) get no arrow, and nothing is drawn without a current camera.
        Vector arrowDirection = unit.Position - arrow.Unit.Position;

        if (!(arrowDirection.LengthSquared < 120) && (Delta.Rendering.Cameras.BaseCamera.Current != null))
        {
          arrowDirection.Normalize();
          arrowDirection *= 0.3f;

          if (arrow.OnEdge)
          {
            // The camera heading is flattened onto the ground plane, so only horizontal direction
            // affects where the edge marker goes.
            Vector cameraDirection = BaseCamera.Current.Target - BaseCamera.Current.Position;
            cameraDirection.Z = 0;

            float angle = Vector.AngleBetweenVectors(arrowDirection, cameraDirection);
            float angle2 = angle;

            Rectangle arrowRectangle = new Rectangle(Screen.Area.Center, new Delta.Utilities.Datatypes.Size(0.1f, 0.1f));

            // The tests treat the angle as degrees from 0 to 360 and map four 90-degree sectors to
            // screen edges, sliding the marker along each edge. From 315 to 45 it is on the bottom
            // edge (315 at the right end, 0 in the middle, 45 at the left). From 45 to 135 it is
            // on the left edge, moving from bottom to top. From 135 to 225 it is on the top edge,
            // moving from left to right. Otherwise it is on the right edge, moving from top to
            // bottom.
            if ((angle2 <= 45) || (angle2 >= 315))
            {
              if (angle2 <= 45)
              {
                angle2 = angle2 + 45;
              }
              else
              {
                angle2 = angle2 - 315;
              }
              angle2 = 90 - angle2;
              arrowRectangle.Center = new Point(Screen.Area.Left + arrowRectangle.Size.WidthHalf + (Screen.Area.Width - arrowRectangle.Size.Width) * (angle2 / 90), Screen.Area.Bottom - arrowRectangle.Size.HeightHalf);
            }
            else if (angle2 <= 135)
            {
              angle2 = angle2 - 45;
              angle2 = 90 - angle2;
              arrowRectangle.Center = new Point(Screen.Area.Left + arrowRectangle.Size.WidthHalf, Screen.Area.Top + arrowRectangle.Size.HeightHalf + (Screen.Area.Height - arrowRectangle.Size.Height) * (angle2 / 90));
            }
            else if (angle2 <= 225)
            {
              angle2 = angle2 - 135;
              arrowRectangle.Center = new Point(Screen.Area.Left + arrowRectangle.Size.WidthHalf + (Screen.Area.Width - arrowRectangle.Size.Width) * (angle2 / 90), Screen.Area.Top + arrowRectangle.Size.HeightHalf);
            }
            else
            {
              angle2 = angle2 - 225;
              arrowRectangle.Center = new Point(Screen.Area.Right - arrowRectangle.Size.WidthHalf, Screen.Area.Top + arrowRectangle.Size.HeightHalf + (Screen.Area.Height - arrowRectangle.Size.HeightHalf) * (angle2 / 90));
            }

            // The marker is rotated by the unmodified angle plus 90 so it points along the
            // direction.
            this.materials2D[(int)arrow.Type].Draw(arrowRectangle, angle + 90);
          }
          else 
          {
            Vector iconPosition = arrow.Unit.Position;

            // The ground arrow sits 1.5 times the unit's hit radius from the unit and faces the
            // smoothed aim point, not the target itself.
            float arrowAngle = AngleHelper.AngleFromDirection(arrow.LastPointPosition - unit.Position);
            Vector arrowPosition = unit.Position + (AngleHelper.DirectionFromAngle(arrowAngle) * unit.HitRadius * 1.5f);

            Vector ground = Vector.UnitZ;

            // Casts downward from 2 units above the arrow spot. If no ground is hit, the arrow is
            // skipped; otherwise it is raised by the effect offset plus 0.25 and tilted to the
            // ground normal.
            Ray ray = new Ray(arrowPosition + Vector.UnitZ * 2, -Vector.UnitZ);
            if (unit.ParentLevel.RayGroundCast(ray, out arrowPosition, out ground))
            {
              arrowPosition = arrowPosition + SoulcraftLevel.EffectOffsetFromGround + new Vector(0, 0, 0.25f);
              // The DesignWidth factors cancel, so the drawn size is PixelSize * 1.2 * 0.0125,
              // which is 1.5% of PixelSize; for example, 64 gives 0.96.
              this.materials3D[(int)arrow.Type].Draw(arrowPosition, materials3D[(int)arrow.Type].PixelSize / (float)Delta.UserInterface.Base.BaseElement.DesignWidth * 1.2f * Delta.UserInterface.Base.BaseElement.DesignWidth * 0.0125f, -arrowAngle - 90, ground);
            }
          }
        }
      }
    }
  }
}
