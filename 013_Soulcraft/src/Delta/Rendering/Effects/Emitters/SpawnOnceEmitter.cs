namespace Delta.Rendering.Effects.Emitters
{
	/// <summary>
	/// Emitter that spawns its particles once per activation and then stops spawning.
	/// </summary>
	public class SpawnOnceEmitter : SpawnEmitter
	{
		private int spawnedParticles;

		internal override void Activate()
		{
			base.Activate();
			spawnedParticles = 0;
		}

		internal override int WillSpawnNextParticle
		{
			get
			{
				if (spawnedParticles >= MaxParticleLimit)
				{
					return 0;
				}
				int count = base.WillSpawnNextParticle;
				if (spawnedParticles + count > MaxParticleLimit)
				{
					count = MaxParticleLimit - spawnedParticles;
				}
				spawnedParticles += count;
				return count;
			}
		}
	}
}
