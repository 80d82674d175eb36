/*
 * Turns a BasePreloadData into a preload run that moves one step at a time. The constructor copies
 * each collection into a list, appends a fixed set of animation info names, totals the work and
 * enters the first state. PreloadNext is left to subclasses. They get State, StateIndex and
 * StateCount to step through, and SwitchState to move along StateNames. Only the LoadingFinished
 * state ends PreloadAll.
 */
using System;
using System.Collections.Generic;

namespace Delta.Utilities.Helpers.Preloading
{
	/// <summary>
	/// Pairs an effect name with how many instances to preload. The same instances sit in
	/// BasePreloadData and effectList, so a count change made later is seen by both.
	/// </summary>
	public class NameCountPair
	{
		public string Name;
		public int Count;

		public NameCountPair(string name, int count)
		{
			Name = name;
			Count = count;
		}
	}

	public abstract class BasePreloader
	{
		/// <summary>
		/// StateNames lists these in the order the constructor adds them. SwitchState compares
		/// against these exact strings.
		/// </summary>
		public const string LoadingScenes = "LoadingScenes";
		public const string LoadingMeshes = "LoadingMeshes";
		public const string LoadingAnimations = "LoadingAnimations";
		public const string LoadingEffects = "LoadingEffects";
		public const string LoadingSounds = "LoadingSounds";
		public const string LoadingMaterials = "LoadingMaterials";
		public const string LoadingUIMaterials = "LoadingUIMaterials";
		public const string LoadingFonts = "LoadingFonts";
		public const string LoadingFinished = "LoadingFinished";

		/// <summary>
		/// These are copies made in the constructor, so adding to the BasePreloadData afterwards
		/// does not change them.
		/// </summary>
		protected List<NameCountPair> effectList;
		protected List<string> soundList;
		protected List<string> materialList;
		protected List<string> uimaterialList;
		protected List<int> fontList;
		protected List<string> meshList;
		protected List<string> animList;
		protected List<Type> sceneList;

		public abstract void PreloadNext();

		public string State { get; protected set; }

		public List<string> StateNames { get; protected set; }

		public int StateCount { get; protected set; }

		public int StateIndex { get; protected set; }

		public bool PreloadFinished { get; protected set; }

		/// <summary>
		/// Counts scenes, meshes, animations, effects, sounds, materials and UI materials, but not
		/// fonts.
		/// </summary>
		public int TotalCount { get; protected set; }

		public int TotalIndex { get; protected set; }

		public BasePreloader(BasePreloadData data)
		{
			StateNames = new List<string>();
			StateNames.Add(LoadingScenes);
			StateNames.Add(LoadingMeshes);
			StateNames.Add(LoadingAnimations);
			StateNames.Add(LoadingEffects);
			StateNames.Add(LoadingSounds);
			StateNames.Add(LoadingMaterials);
			StateNames.Add(LoadingUIMaterials);
			StateNames.Add(LoadingFonts);
			StateNames.Add(LoadingFinished);

			effectList = new List<NameCountPair>();
			soundList = new List<string>();
			materialList = new List<string>();
			uimaterialList = new List<string>();
			fontList = new List<int>();
			meshList = new List<string>();
			animList = new List<string>();
			sceneList = new List<Type>();

			foreach (NameCountPair item in data.EffectNames.Values)
			{
				effectList.Add(item);
			}

			foreach (string song in data.SoundNames)
			{
				soundList.Add(song);
			}

			foreach (string material in data.MaterialNames)
			{
				materialList.Add(material);
			}

			foreach (string material in data.UIMaterialNames)
			{
				uimaterialList.Add(material);
			}

			foreach (int fontsize in data.FontSizes)
			{
				fontList.Add(fontsize);
			}

			foreach (string mesh in data.MeshNames)
			{
				meshList.Add(mesh);
			}

			foreach (string anim in data.AnimationNames)
			{
				animList.Add(anim);
			}

			// These names are always appended after the collected ones. Because this is a list, a
			// name that was already collected is queued twice.
			animList.Add("AbominationAnimationInfo");
			animList.Add("AxemasterAnimationInfo");
			animList.Add("BabyBatPetSkinAnimationInfo");
			animList.Add("BabyRaptorPetSkinAnimationInfo");
			animList.Add("BerserkerAnimationInfo");
			animList.Add("BroodWaspAnimationInfo");
			animList.Add("ChickenPetSkinAnimationInfo");
			animList.Add("CrystalAnimationInfo");
			animList.Add("DefaultChestSkinAnimationInfo");
			animList.Add("DemolitionerAnimationInfo");
			animList.Add("EasterChestSkinAnimationInfo");
			animList.Add("EasterRabbitSkinAnimationInfo");
			animList.Add("FireGolemAnimationInfo");
			animList.Add("FiremageAnimationInfo");
			animList.Add("FrenzyAnimationInfo");
			animList.Add("GateAnimationInfo");
			animList.Add("GiftPetSkinAnimationInfo");
			animList.Add("GruntAnimationInfo");
			animList.Add("HellHoundAnimationInfo");
			animList.Add("LavaSpiderAnimationInfo");
			animList.Add("LeechAnimationInfo");
			animList.Add("LuciferAnimationInfo");
			animList.Add("ReindeerPetSkinAnimationInfo");
			animList.Add("ResurrectorAnimationInfo");
			animList.Add("RobotPetSkinAnimationInfo");
			animList.Add("ShadowManAnimationInfo");
			animList.Add("SheepPetSkinAnimationInfo");
			animList.Add("ShockWingAnimationInfo");
			animList.Add("SnailPetSkinAnimationInfo");
			animList.Add("SnapperAnimationInfo");
			animList.Add("SuccubusAnimationInfo");
			animList.Add("ToxicistAnimationInfo");
			animList.Add("TrainingDollAnimationInfo");

			foreach (Type scene in data.SceneNames)
			{
				sceneList.Add(scene);
			}

			// Example: 2 meshes, 1 effect and nothing else collected gives 2 + 1 + 33 fixed
			// animations = 36. Fonts never add to this total.
			TotalCount =
				meshList.Count +
				effectList.Count +
				soundList.Count +
				materialList.Count +
				uimaterialList.Count +
				sceneList.Count +
				animList.Count;

			TotalIndex = 0;

			// SwitchState is virtual, so an override runs here before the derived constructor body
			// has set any of its own fields.
			SwitchState(LoadingScenes);
		}

		/// <summary>
		/// Resets StateIndex to 0 and sets StateCount to the size of the list for that state. A
		/// string that matches none of the constants still changes State but leaves both counters
		/// as they were.
		/// </summary>
		protected virtual void SwitchState(string newState)
		{
			State = newState;

			if (newState.Equals(LoadingScenes))
			{
				StateIndex = 0;
				StateCount = sceneList.Count;
				return;
			}
			else if (newState.Equals(LoadingMeshes))
			{
				StateIndex = 0;
				StateCount = meshList.Count;
				return;
			}
			else if (newState.Equals(LoadingAnimations))
			{
				StateIndex = 0;
				StateCount = animList.Count;
				return;
			}
			else if (newState.Equals(LoadingEffects))
			{
				StateIndex = 0;
				StateCount = effectList.Count;
				return;
			}
			else if (newState.Equals(LoadingSounds))
			{
				StateIndex = 0;
				StateCount = soundList.Count;
				return;
			}
			else if (newState.Equals(LoadingMaterials))
			{
				StateIndex = 0;
				StateCount = materialList.Count;
				return;
			}
			else if (newState.Equals(LoadingUIMaterials))
			{
				StateIndex = 0;
				StateCount = uimaterialList.Count;
				return;
			}
			else if (newState.Equals(LoadingFonts))
			{
				StateIndex = 0;
				StateCount = fontList.Count;
				return;
			}
			else if (newState.Equals(LoadingFinished))
			{
				StateIndex = 0;
				StateCount = 0;
				// This is the only place PreloadFinished becomes true.
				PreloadFinished = true;
				return;
			}
		}

		/// <summary>
		/// Loops until a PreloadNext call has switched to LoadingFinished; if PreloadNext never
		/// does that, this never returns.
		/// </summary>
		public void PreloadAll()
		{
			while (!PreloadFinished)
			{
				PreloadNext();
			}
		}
	}
}
