/*
 * Collects the assets to preload, dropping empty names and duplicates as they are added. Effects
 * keep one entry per name, and that entry's count only grows. BasePreloader copies each collection
 * into its own lists when it is constructed.
 */
using System;
using System.Collections.Generic;

namespace Delta.Utilities.Helpers.Preloading
{
	public class BasePreloadData
	{
		public Dictionary<string, NameCountPair> EffectNames;
		public HashSet<string> SoundNames;
		public HashSet<string> MaterialNames;
		public HashSet<string> UIMaterialNames;
		public HashSet<int> FontSizes;
		public HashSet<string> MeshNames;
		/// <summary>
		/// Holds scene types rather than names; AddScene skips null.
		/// </summary>
		public HashSet<Type> SceneNames;
		public HashSet<string> AnimationNames;

		public BasePreloadData()
		{
			EffectNames = new Dictionary<string, NameCountPair>();
			SoundNames = new HashSet<string>();
			MaterialNames = new HashSet<string>();
			UIMaterialNames = new HashSet<string>();
			FontSizes = new HashSet<int>();
			MeshNames = new HashSet<string>();
			AnimationNames = new HashSet<string>();
			SceneNames = new HashSet<Type>();
		}

		public void AddEffect(string effectName, int minCount)
		{
			if (effectName == "")
			{
				return;
			}

			if (EffectNames.ContainsKey(effectName))
			{
				NameCountPair pair = EffectNames[effectName];
				// NameCountPair is a class, so this updates the stored entry in place: adding "x"
				// with 2 and then with 5 leaves 5, and a later call with 3 still leaves 5.
				pair.Count = MathHelper.Max(pair.Count, minCount);
			}
			else
			{
				EffectNames.Add(effectName, new NameCountPair(effectName, minCount));
			}
		}

		public void AddSound(string soundName)
		{
			if (soundName == "")
			{
				return;
			}

			SoundNames.Add(soundName);
		}

		public void AddMaterial(string materialName)
		{
			if (materialName.Equals(""))
			{
				return;
			}

			MaterialNames.Add(materialName);
		}

		public void AddUIMaterial(string materialName)
		{
			if (materialName == "")
			{
				return;
			}

			UIMaterialNames.Add(materialName);
		}

		public void AddFont(int fontSize)
		{
			FontSizes.Add(fontSize);
		}

		public void AddMesh(string meshName)
		{
			if (meshName == "")
			{
				return;
			}

			MeshNames.Add(meshName);
		}

		public void AddScene(Type scene)
		{
			if (scene != null)
			{
				SceneNames.Add(scene);
			}
		}

		/// <summary>
		/// Unlike the other adders, this does not filter out empty names; duplicates still collapse
		/// in the set.
		/// </summary>
		public void AddAnimations(string[] animationMetaNames)
		{
			foreach (string animName in animationMetaNames)
			{
				AnimationNames.Add(animName);
			}
		}
	}
}
