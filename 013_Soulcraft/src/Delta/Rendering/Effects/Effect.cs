using System.Collections.Generic;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Rendering.Cameras;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects
{
	/// <summary>
	/// Something shown at a position in the world for a while, e.g. a particle effect. A managed
	/// effect is run every frame while it is active; an unmanaged one is run by its owner.
	/// </summary>
	public abstract class Effect
	{
		/// <summary>
		/// Layer effect materials are drawn in by default.
		/// </summary>
		public const RenderLayer DefaultDrawLayer = RenderLayer.Front;

		/// <summary>
		/// Gets or sets whether particles get no physical bodies (physics modifiers do nothing).
		/// </summary>
		public static bool DisablePhysics { get; set; }

		/// <summary>
		/// Gets or sets whether every effect stands still; paused effects are still drawn.
		/// </summary>
		public static bool AllEffectsPaused { get; set; }

		static Effect()
		{
			DisablePhysics = true;
		}

		private Vector rotation;

		/// <summary>
		/// The rotation around Z as a matrix, kept up to date with Rotation.
		/// </summary>
		public Matrix CachedRotationMatrix;

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets or sets the position in the world.
		/// </summary>
		public Vector Position { get; set; }

		/// <summary>
		/// Gets or sets the rotation in degrees; effects turn around Z.
		/// </summary>
		public Vector Rotation
		{
			get { return rotation; }
			set
			{
				rotation = value;
				CachedRotationMatrix = Matrix.CreateRotationZ(rotation.Z);
			}
		}

		/// <summary>
		/// Gets whether the effect is active.
		/// </summary>
		public bool IsActive { get; private set; }

		/// <summary>
		/// Gets or sets whether the effect manager runs the effect.
		/// </summary>
		public bool IsManaged { get; set; }

		/// <summary>
		/// Gets or sets whether the effect deactivates itself when nothing of it is left.
		/// </summary>
		public bool KillWhenFinished { get; set; }

		/// <summary>
		/// Gets or sets whether this effect stands still.
		/// </summary>
		public virtual bool IsPaused { get; set; }

		/// <summary>
		/// Gets whether the position is in front of the current camera and on the screen.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				if (BaseCamera.Current == null)
				{
					return true;
				}
				Vector projected = Screen.Project(Position);
				Rectangle area = Screen.Area;
				return projected.Z >= 0 && projected.Z <= 1 && projected.X >= area.Left && projected.X <= area.Right &&
					projected.Y >= area.Top && projected.Y <= area.Bottom;
			}
		}

		protected Effect(string setName)
		{
			Name = setName;
			IsManaged = true;
			Rotation = Vector.Zero;
		}

		/// <summary>
		/// Activates the effect at the position.
		/// </summary>
		public virtual void Activate(Vector setEffectPosition)
		{
			Position = setEffectPosition;
			if (!IsActive)
			{
				IsActive = true;
				EffectManager.Instance.Add(this);
			}
		}

		/// <summary>
		/// Deactivates the effect.
		/// </summary>
		public virtual void Deactivate()
		{
			if (IsActive)
			{
				IsActive = false;
				EffectManager.Instance.Remove(this);
			}
		}

		/// <summary>
		/// Updates and draws the effect once per frame.
		/// </summary>
		public virtual void Run()
		{
		}

		/// <summary>
		/// Deactivates the effect and releases what it holds.
		/// </summary>
		public virtual void Dispose()
		{
			Deactivate();
		}

		/// <summary>
		/// Deactivates every active effect.
		/// </summary>
		public static void KillAllActives()
		{
			foreach (Effect effect in EffectManager.Instance.GetActiveEffects())
			{
				effect.Deactivate();
			}
		}

		public override string ToString()
		{
			return GetType().Name + "(" + Name + ", Position=" + Position + ")";
		}
	}

	/// <summary>
	/// Runs the active managed effects once per frame.
	/// </summary>
	public class EffectManager : DynamicModule
	{
		private static EffectManager instance;

		private readonly List<Effect> activeEffects = new List<Effect>();

		/// <summary>
		/// Gets the effect manager, creating it on first use.
		/// </summary>
		public static EffectManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EffectManager();
				}
				return instance;
			}
		}

		private EffectManager()
			: base("EffectManager", typeof(CameraManager))
		{
		}

		internal void Add(Effect effect)
		{
			activeEffects.Add(effect);
		}

		internal void Remove(Effect effect)
		{
			activeEffects.Remove(effect);
		}

		/// <summary>
		/// Gets a copy of the list of active effects.
		/// </summary>
		public List<Effect> GetActiveEffects()
		{
			return new List<Effect>(activeEffects);
		}

		/// <summary>
		/// Runs every active effect that is managed.
		/// </summary>
		public override void Run()
		{
			foreach (Effect effect in GetActiveEffects())
			{
				if (effect.IsManaged && effect.IsActive)
				{
					effect.Run();
				}
			}
		}
	}
}
