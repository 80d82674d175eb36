using System.Collections.Generic;
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Effects.Modifiers;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Effects.Emitters
{
	/// <summary>
	/// Spawns particles of a particle effect: after the start delay one particle every spawn
	/// delay (all at once without delay) up to the particle limit, each with values picked from
	/// the emitter's ranges, at the emitter position (plus a random offset) turned with the
	/// effect. The modifiers then change the particles over their life.
	/// </summary>
	public class SpawnEmitter
	{
		/// <summary>
		/// Callback for a particle, e.g. when it died.
		/// </summary>
		public delegate void ParticleHandler(Particle particle);

		/// <summary>
		/// Raised for every particle whose life time is over.
		/// </summary>
		public event ParticleHandler ParticleIsDead;

		/// <summary>
		/// The living particles.
		/// </summary>
		internal readonly List<Particle> activeParticles = new List<Particle>();

		private readonly List<BaseModifier> modifiers = new List<BaseModifier>();
		private float spawnTimer;

		/// <summary>
		/// Gets or sets the material particles are drawn with.
		/// </summary>
		public BaseMaterialColored ParticleMaterial { get; set; }

		/// <summary>
		/// Gets or sets a mesh particles are drawn as instead of the material.
		/// </summary>
		public Mesh AssociatedMesh { get; set; }

		/// <summary>
		/// Gets or sets whether every particle gets its own copy of the material, so its
		/// animation starts when it spawns.
		/// </summary>
		public bool UseOwnMaterialPerParticle { get; set; }

		/// <summary>
		/// Gets or sets the effect the emitter belongs to.
		/// </summary>
		public ParticleEffect ParentEffect { get; set; }

		/// <summary>
		/// Gets or sets the position relative to the effect; PositionStarted is the one it was set
		/// up with.
		/// </summary>
		public Vector Position { get; set; }
		public Vector PositionStarted { get; set; }

		/// <summary>
		/// Gets whether the emitter is active.
		/// </summary>
		public bool IsActive { get; private set; }

		/// <summary>
		/// Gets or sets whether the emitter and its particles stand still.
		/// </summary>
		public bool IsPaused { get; set; }

		/// <summary>
		/// Gets or sets whether no more particles are spawned; the living ones go on.
		/// </summary>
		public bool StopSpawning { get; set; }

		/// <summary>
		/// Gets or sets how the particle quads face the camera.
		/// </summary>
		public BillboardMode BillboardMode { get; set; }

		/// <summary>
		/// Gets or sets whether particles are drawn on the ground.
		/// </summary>
		public bool CastToGround { get; set; }

		/// <summary>
		/// Gets or sets the seconds from activation to the first spawn; RemainingDelay counts
		/// them down.
		/// </summary>
		public float StartDelay { get; set; }
		public float RemainingDelay { get; private set; }

		/// <summary>
		/// Gets or sets the most particles alive at once.
		/// </summary>
		public int MaxParticleLimit { get; set; }

		/// <summary>
		/// Gets or sets the seconds between two spawns; 0 spawns up to the limit at once.
		/// </summary>
		public float ParticleSpawnDelay { get; set; }

		/// <summary>
		/// Gets or sets the ranges the values of new particles are picked from.
		/// </summary>
		public Range ParticleMaxLifeTime { get; set; }
		public Range ParticleWidth { get; set; }
		public Range ParticleHeight { get; set; }
		public Range ParticleSizeRandomFactor { get; set; }
		public Range ParticleSpawnRotation { get; set; }
		public Range ParticleRandomRotationSpeedFactor { get; set; }
		public PositionRange ParticleSpawnVelocity { get; set; }
		public Color ParticleBlendColor { get; set; }

		/// <summary>
		/// Gets or sets the radius of the circle around the emitter particles spawn in, the radius
		/// in its middle they don't spawn in, and the height added to the spawn position.
		/// </summary>
		public float ParticleSpawnOffset { get; set; }
		public float ParticleSpawnOffsetIgnoreRadius { get; set; }
		public float ParticleSpawnZOffset { get; set; }

		/// <summary>
		/// Gets the longest life time a particle can get.
		/// </summary>
		public float MaxDuration
		{
			get { return ParticleMaxLifeTime.End > ParticleMaxLifeTime.Start ? ParticleMaxLifeTime.End : ParticleMaxLifeTime.Start; }
		}

		/// <summary>
		/// Gets the number of living particles.
		/// </summary>
		public int NumberOfActiveParticles
		{
			get { return activeParticles.Count; }
		}

		public SpawnEmitter()
		{
			MaxParticleLimit = 1;
			ParticleMaxLifeTime = new Range(1, 1);
			ParticleWidth = new Range(1, 1);
			ParticleHeight = new Range(1, 1);
			ParticleSizeRandomFactor = new Range(1, 1);
			ParticleRandomRotationSpeedFactor = new Range(1, 1);
			ParticleSpawnRotation = Range.Zero;
			ParticleBlendColor = Color.White;
			BillboardMode = BillboardMode.AllAxes;
		}

		/// <summary>
		/// Adds a modifier that changes the particles every frame.
		/// </summary>
		public void Add(BaseModifier modifier)
		{
			if (modifier is PhysicsModifier && Effect.DisablePhysics)
			{
				return;
			}
			modifier.ParentEmitter = this;
			modifiers.Add(modifier);
		}

		/// <summary>
		/// Gets how many particles to spawn this frame; counts the spawn timer down.
		/// </summary>
		internal virtual int WillSpawnNextParticle
		{
			get
			{
				if (StopSpawning)
				{
					return 0;
				}

				int free = MaxParticleLimit - activeParticles.Count;
				if (free <= 0)
				{
					return 0;
				}
				if (ParticleSpawnDelay <= 0)
				{
					return free;
				}

				spawnTimer -= Time.Delta;
				int count = 0;
				while (spawnTimer <= 0 && count < free)
				{
					spawnTimer += ParticleSpawnDelay;
					count++;
				}
				return count;
			}
		}

		/// <summary>
		/// Starts spawning after the start delay.
		/// </summary>
		internal virtual void Activate()
		{
			IsActive = true;
			StopSpawning = false;
			RemainingDelay = StartDelay;
			spawnTimer = 0;
		}

		/// <summary>
		/// Stops the emitter and removes its particles.
		/// </summary>
		internal virtual void Deactivate()
		{
			IsActive = false;
			foreach (Particle particle in activeParticles.ToArray())
			{
				RemoveParticle(particle);
			}
		}

		/// <summary>
		/// Removes the dead particles and spawns new ones.
		/// </summary>
		internal virtual void Run()
		{
			foreach (Particle particle in activeParticles.ToArray())
			{
				if (particle.IsDead)
				{
					RemoveParticle(particle);
				}
			}

			if (RemainingDelay > 0)
			{
				RemainingDelay -= Time.Delta;
				return;
			}

			foreach (BaseModifier modifier in modifiers)
			{
				modifier.InitFrame();
			}

			int count = WillSpawnNextParticle;
			for (int i = 0; i < count; i++)
			{
				Point offset = GenerateSpawnOffset();
				var relative = Position + new Vector(offset.X, offset.Y, ParticleSpawnZOffset);
				Vector absolutePosition = relative;
				if (ParentEffect != null)
				{
					absolutePosition = Vector.Zero;
					Vector.Transform(ref relative, ref ParentEffect.CachedRotationMatrix, ref absolutePosition);
					absolutePosition += ParentEffect.Position;
				}
				Spawn(absolutePosition, ParticleMaxLifeTime.RandomValue);
			}
		}

		/// <summary>
		/// Spawns one particle at the absolute position.
		/// </summary>
		protected virtual void Spawn(Vector absolutePosition, float lifeTime)
		{
			BaseMaterialColored material = ParticleMaterial;
			if (UseOwnMaterialPerParticle && material != null)
			{
				material = CopyMaterial(material);
			}

			float sizeFactor = ParticleSizeRandomFactor.RandomValue;
			Vector velocity = ParticleSpawnVelocity.HasValues ? ParticleSpawnVelocity.RandomValue : Vector.Zero;
			activeParticles.Add(new Particle(this, material, absolutePosition, Position, velocity,
				ParticleWidth.RandomValue * sizeFactor, ParticleHeight.RandomValue * sizeFactor,
				ParticleSpawnRotation.RandomValue, ParticleRandomRotationSpeedFactor.RandomValue, ParticleBlendColor,
				lifeTime));
		}

		private static BaseMaterialColored CopyMaterial(BaseMaterialColored material)
		{
			BaseMaterialColored copy;
			if (material is Material2DColored)
			{
				copy = new Material2DColored(material.Name);
			}
			else
			{
				copy = new Material3DColored(material.Name);
			}
			copy.DrawLayer = material.DrawLayer;
			copy.AnimationSpeed = material.AnimationSpeed;
			copy.StartAnimation(true);
			return copy;
		}

		/// <summary>
		/// Gets a random point in the ring between the ignore radius and the spawn offset.
		/// </summary>
		protected virtual Point GenerateSpawnOffset()
		{
			if (ParticleSpawnOffset <= 0)
			{
				return Point.Zero;
			}
			float angle = RandomHelper.RandomFloat(0, 360);
			float distance = RandomHelper.RandomFloat(ParticleSpawnOffsetIgnoreRadius, ParticleSpawnOffset);
			return new Point(MathHelper.Cos(angle) * distance, MathHelper.Sin(angle) * distance);
		}

		/// <summary>
		/// Lets every modifier change the particle.
		/// </summary>
		internal void ApplyModifiers(Particle particle)
		{
			foreach (BaseModifier modifier in modifiers)
			{
				modifier.Process(particle);
			}
		}

		private void RemoveParticle(Particle particle)
		{
			activeParticles.Remove(particle);
			if (ParticleIsDead != null)
			{
				ParticleIsDead(particle);
			}
		}

		/// <summary>
		/// Stops the emitter and detaches its modifiers.
		/// </summary>
		public void Dispose()
		{
			Deactivate();
			foreach (BaseModifier modifier in modifiers)
			{
				modifier.Dispose();
			}
			modifiers.Clear();
		}
	}
}
