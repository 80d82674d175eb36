using BralaVan;
using Delta.PhysicsEngine;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Effects.Emitters;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects
{
	/// <summary>
	/// One particle of an emitter: spawned with start values, changed by the emitter's modifiers
	/// over its life, and drawn with the emitter's material or mesh until its life time is over.
	/// </summary>
	public class Particle
	{
		private readonly SpawnEmitter emitter;

		/// <summary>
		/// The color the particle is drawn with; modifiers change its parts.
		/// </summary>
		public Color BlendColor;

		/// <summary>
		/// Gets the color at spawn.
		/// </summary>
		public Color BlendColorStarted { get; private set; }

		/// <summary>
		/// Gets the seconds since spawn and the seconds the particle lives.
		/// </summary>
		public float LifeTime { get; private set; }
		public float MaxLifeTime { get; private set; }

		/// <summary>
		/// Gets or sets where the particle is; PositionStarted is where it was spawned.
		/// </summary>
		public Vector Position { get; set; }
		public Vector PositionStarted { get; private set; }

		/// <summary>
		/// Gets the emitter position, relative to the effect, at spawn.
		/// </summary>
		public Vector ParentPositionStarted { get; private set; }

		/// <summary>
		/// Gets the velocity at spawn in units per second.
		/// </summary>
		public Vector VelocityStarted { get; private set; }

		/// <summary>
		/// Gets or sets the size; the started values are the size at spawn.
		/// </summary>
		public float Width { get; set; }
		public float Height { get; set; }
		public float WidthStarted { get; private set; }
		public float HeightStarted { get; private set; }

		/// <summary>
		/// Gets or sets the rotation in degrees; RotationStarted is the rotation at spawn.
		/// </summary>
		public float Rotation { get; set; }
		public float RotationStarted { get; private set; }

		/// <summary>
		/// Gets how much faster than given the particle turns.
		/// </summary>
		public float RotationSpeedFactor { get; private set; }

		/// <summary>
		/// Gets the material the particle is drawn with.
		/// </summary>
		public BaseMaterialColored Material { get; private set; }

		/// <summary>
		/// Gets or sets the physical bodies and joint of particles that move physically.
		/// </summary>
		public PhysicsBody Body1 { get; set; }
		public PhysicsBody Body2 { get; set; }
		public PhysicsJoint Joint { get; set; }

		/// <summary>
		/// Gets whether the life time is over.
		/// </summary>
		public bool IsDead
		{
			get { return LifeTime >= MaxLifeTime; }
		}

		internal Particle(SpawnEmitter setEmitter, BaseMaterialColored setMaterial, Vector position,
			Vector emitterPosition, Vector velocity, float width, float height, float rotation,
			float rotationSpeedFactor, Color blendColor, float maxLifeTime)
		{
			emitter = setEmitter;
			Material = setMaterial;
			Position = PositionStarted = position;
			ParentPositionStarted = emitterPosition;
			VelocityStarted = velocity;
			Width = WidthStarted = width;
			Height = HeightStarted = height;
			Rotation = RotationStarted = rotation;
			RotationSpeedFactor = rotationSpeedFactor;
			BlendColor = BlendColorStarted = blendColor;
			MaxLifeTime = maxLifeTime > 0 ? maxLifeTime : 0.0001f;
		}

		/// <summary>
		/// Ages the particle and applies the modifiers unless the effect stands still, then draws
		/// it while it lives.
		/// </summary>
		public void Run()
		{
			if (IsDead)
			{
				return;
			}

			bool isPaused = Effect.AllEffectsPaused || emitter.IsPaused ||
				(emitter.ParentEffect != null && emitter.ParentEffect.IsPaused);
			if (!isPaused)
			{
				LifeTime += Time.Delta;
				if (IsDead)
				{
					return;
				}
				emitter.ApplyModifiers(this);
			}
			Draw();
		}

		private void Draw()
		{
			Vector drawPosition = Position;
			if (emitter.CastToGround)
			{
				drawPosition = new Vector(drawPosition.X, drawPosition.Y, 0);
			}

			Mesh mesh = emitter.AssociatedMesh;
			if (mesh != null)
			{
				Matrix world = Matrix.CreateRotationZ(Rotation) * Matrix.CreateTranslation(drawPosition);
				mesh.Draw(ref world, null, new PreciseColor(BlendColor));
				return;
			}

			var material3D = Material as Material3DColored;
			if (material3D != null)
			{
				material3D.billboardMode = emitter.BillboardMode;
				material3D.BlendColor = BlendColor;
				material3D.Draw(drawPosition, new Size(Width, Height), Rotation);
				return;
			}

			var material2D = Material as Material2DColored;
			if (material2D != null)
			{
				Vector screenPosition = Screen.Project(drawPosition);
				material2D.BlendColor = BlendColor;
				material2D.Draw(Rectangle.FromCenter(new Point(screenPosition.X, screenPosition.Y), new Size(Width, Height)),
					Rotation);
			}
		}
	}
}
