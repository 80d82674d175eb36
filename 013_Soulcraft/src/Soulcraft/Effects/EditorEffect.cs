using System;
using System.Collections.Generic;
using System.Linq;
using Delta.ContentSystem.Xml;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Effects;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Engine;

namespace Soulcraft.Effects
{
    /// <summary>
    /// Editor effect that can load my file format.
    /// </summary>
    public class EditorEffect
    {
        #region ----- XML -----
        /// <summary>
        /// Keyword that identifies a file that defines a new editor effect.
        /// </summary>
        const string EffectKeyword = "Effect";
        /// <summary>
        /// Keyword that identifies an emitter entry inside a file that defines a new editor effect.
        /// </summary>
        const string EmitterKeyword = "Emitter";
        /// <summary>
        /// Keyword that identifies inside of a effects node the name of the sound to play.
        /// </summary>
        const string SoundNameKeyword = "SoundName";
        /// <summary>
        /// Keyword that identifies inside of a effects node the volume of the sound to play.
        /// </summary>
        const string SoundVolumeKeyword = "SoundVolume";
        /// <summary>
        /// Keyword that identifies inside of a effects node how the effect will handle to kill itself.
        /// </summary>
        const string KillWhenFinishedProperty = "KillWhenFinished";
        #endregion
        /// <summary>
        /// A static cache that is used to build up a cache of unused effects, for re-use.
        /// Those queues have to be at least as large as the cache counter.
        /// </summary>
        static Dictionary<string, Queue<EditorEffect>> EffectCache = new Dictionary<string, Queue<EditorEffect>>();
        /// <summary>
        /// Max. number of effects per queue entry.
        /// </summary>
        const int EffectCacheCount = 40;
        /// <summary>
        /// Gets the particle effect.
        /// </summary>
        /// <value>The effect.</value>
        public ParticleEffect Effect { get; set; }
        /// <summary>
        /// Name of the sound that this effect will play on activation.
        /// </summary>
        public string SoundName { get; set; }
        /// <summary>
        /// Volume of the sound of this effect.
        /// </summary>
        public float SoundVolume { get; set; }
        /// <summary>
        /// True if the load of the effect was successful, false if not.
        /// </summary>
        public bool LoadSuccessful { get; protected set; }

        /// <summary>
        /// Constructor for the editor effect class.
        /// </summary>
        /// <param name="effectName">The name of the effect.</param>
        /// <param name="isLineEffect">True if this is a line effect, false if not.</param>
        public EditorEffect(string effectName, bool isLineEffect = false)
        {
            // Defaults are set before loading, so an effect whose file fails to load stays usable
            // but has no emitters, no sound and LoadSuccessful false.
            Effect = isLineEffect ? new EmitterLineEffect(effectName) : new ParticleEffect(effectName);
            // Assume effect load failed until it succeeds
            LoadSuccessful = false;
            SoundName = "";
            // Names that look like a path or an .xml file are read straight from disk. Any other
            // name is resolved as content.
            if (effectName.EndsWith(".xml") || effectName.Contains("/") || effectName.Contains("\\"))
            {
                XmlNode documentNode = XmlNode.LoadFile(effectName);
                Load(documentNode, effectName);
            }
            else
            {
                // Load the content
                XmlContent content = new XmlContent(effectName);
                Load(content.XmlData, effectName);
            }
        }
        /// <summary>
        /// Preloads the given effect creates a cached effect made up of
        /// equal emitters as defined in this file.
        /// </summary>
        /// <param name="effectName"></param>
        /// <param name="requiredNum"></param>
        public static void Preload(string effectName, int requiredNum)
        {
            Queue<EditorEffect> effectQueue = null;
            if (!EffectCache.TryGetValue(effectName, out effectQueue))
            {
                effectQueue = new Queue<EditorEffect>();
                EffectCache.Add(effectName, effectQueue);
            }

            // Meshes and materials are only warmed up when this call filled an empty queue, so
            // repeated preloads do not draw again.
            bool isFirst = effectQueue.Count == 0;
            EditorEffect firstEffect = null;
            // Create up to required number of effects and add them to the queue
            while (effectQueue.Count < requiredNum && effectQueue.Count < EffectCacheCount)
            {
                var effect = new EditorEffect(effectName);
                effectQueue.Enqueue(effect);
                firstEffect = effect;
            }
            // Preload meshes and materials on the first effect created
            if (isFirst && firstEffect != null)
            {
                PreloadMeshAndMaterial(firstEffect);
            }
        }
        /// <summary>
        /// Preoads the material and mesh of the editor effects emitters.
        /// </summary>
        /// <param name="effect">The emitter this will be loaded from.</param>
        static void PreloadMeshAndMaterial(EditorEffect effect)
        {
            int emitters = effect.Effect.EmitterCount;
            for (int i = 0; i < emitters; i++)
            {
                var emitter = effect.Effect.GetEmitter(i);
                // Draws each material or mesh once so its resources load now rather than on first
                // real use.
                if(emitter.AssociatedMesh == null)
                {
                    var mat3d = emitter.ParticleMaterial as Material3DColored;
                    if(mat3d != null)
                    {
                        // Drawn far off to the side so the warm-up draw is not visible.
                        mat3d.Draw(new Delta.Utilities.Datatypes.Vector(-1000, 0, 0), Size.One, 0);
                        continue;
                    }
                    var mat2d = emitter.ParticleMaterial as Material2DColored;
                    if(mat2d != null)
                    {
                        // A tiny rectangle, so the warm-up draw does not show.
                        mat2d.Draw(new Rectangle(0, 0, 0.001f, 0.001f), 0f);
                    }
                }
                else
                {
                    emitter.AssociatedMesh.DrawCentered();
                }
            }
        }
        /// <summary>
        /// Loads effect from given document node.
        /// </summary>
        /// <param name="documentNode">The node to load the effect from.</param>
        /// <param name="effectName">The effects name to load.</param>
        void Load(XmlNode documentNode, string effectName)
        {
            // Any other root node leaves the effect empty with LoadSuccessful false.
            if (documentNode != null && documentNode.Name.Equals(EffectKeyword))
            {
                XmlInfo info = new XmlInfo(documentNode);
                // Load single property
                Effect.KillWhenFinished = bool.Parse(documentNode.GetAttribute(KillWhenFinishedProperty, false));
                var data = info.ListFromXml<SavedEffectVariables>(documentNode, EffectKeyword);
                // Check if this effect has a sound valid to load
                string soundName = documentNode.GetAttribute(SoundNameKeyword, false);
                string soundVolume = documentNode.GetAttribute(SoundVolumeKeyword, false);
                // The sound is only used when both the name and the volume are present. The volume
                // is parsed with the invariant culture, so "0.5" reads the same on every device
                // locale.
                if (!soundName.Equals("") && !soundVolume.Equals(""))
                {
                    SoundName = soundName;
                    SoundVolume = float.Parse(soundVolume, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                foreach (SavedEffectVariables effect in data)
                {
                    Effect.Add(SavedEffectVariables.AddEmitter(effect));
                }
                // Clean it after we are done
                info.LoadSaveFinished();
                // Mark effect as valid
                LoadSuccessful = true;
            }
        }
        /// <summary>
        /// Gets a particleEffect from the library.
        /// </summary>
        public static EditorEffect GetEffect(string effectName)
        {
            EditorEffect effect = null;
            Queue<EditorEffect> effectQueue = null;
            // Removes a cached effect, so it stays out of the cache until ReleaseEffect returns
            // it.
            EffectCache.TryGetValue(effectName, out effectQueue);
            if (effectQueue != null && effectQueue.Count > 0)
            {
                // Effects started through the name-based Activate stay in the queue while they
                // run, so taking one here may take an effect that is still playing.
                if(effectQueue.Peek().Effect.IsActive)
                {
                    Log.Warning("Effect used with Activate and GetEffect! Only use it with one method! Name: " + effectName);
                }
                // Dequeue effect from effect cache
                effect = effectQueue.Dequeue();
            }
            else
            {
                // If none or not enough effect are cached, create a new one.
                effect = new EditorEffect(effectName);
            }
            return effect;
        }
        /// <summary>
        /// Releases the given effect so that is can be used again without allocations.
        /// </summary>
        /// <param name="effect">The effect to release and store in the cache for further usage.</param>
        public static void ReleaseEffect(EditorEffect effect)
        {
            effect.Effect.Deactivate();
            Queue<EditorEffect> effectQueue = null;
            // The queue is keyed by Effect.Name. This must match the name used to look it up, or
            // the effect ends up in a different queue.
            if(EffectCache.TryGetValue(effect.Effect.Name, out effectQueue))
            {
                effectQueue.Enqueue(effect);
            }
            else
            {
                effectQueue = new Queue<EditorEffect>();
                effectQueue.Enqueue(effect);
                EffectCache.Add(effect.Effect.Name, effectQueue);
            }
        }
        /// <summary>
        /// Activates an effect, with sound.
        /// </summary>
        /// <param name="effect">The effect to start.</param>
        /// <param name="position">The position at which the effect wil start.</param>
        public static void Activate(EditorEffect effect, Vector position)
        {
            // Restarts an effect that is already running instead of stacking a second activation.
            if (effect.Effect.IsActive)
            {
                effect.Effect.Deactivate();
            }
            effect.Effect.Activate(position);
            // An empty SoundName means the file had no usable sound settings.
            if (effect.SoundName != "")
            {
                Sound.Play(effect.SoundName, effect.SoundVolume);
            }
        }
        /// <summary>
        /// Activates the effect at the given location.
        /// </summary>
        /// <param name="effectName">The name of the effect to activate.</param>
        /// <param name="position">The position to activate it at.</param>
        public static EditorEffect Activate(string effectName, Vector position)
        {
            return Activate(effectName, position, true);
        }
        /// <summary>
        /// Activates the effect at the given location.
        /// </summary>
        /// <param name="effectName">The name of the effect to activate.</param>
        /// <param name="position">The position to activate it at.</param>
        public static EditorEffect Activate(string effectName, Vector position, bool useCache, bool isLineEffect = false)
        {
            // Returns null here, so callers must check the result.
            if(effectName == null || effectName == "")
            {
                Log.Warning("Trying to activate invalid effect! (name was null or empty)");
                return null;
            }
            EditorEffect effect = null;
            if (!useCache)
            {
                effect = new EditorEffect(effectName, isLineEffect);
            }
            else
            {
                Queue<EditorEffect> effectQueue = null;
                if (EffectCache.TryGetValue(effectName, out effectQueue))
                {
                    // While the front effect is still playing and the queue is under 40, a new
                    // effect is made. Otherwise the oldest one is reused, even if it is still
                    // active.
                    if(effectQueue.Peek().Effect.IsActive && effectQueue.Count < EffectCacheCount)
                    {
                        effect = new EditorEffect(effectName, isLineEffect);
                    }
                    else
                    {
                        // Dequeue effect from effect cache
                        effect = effectQueue.Dequeue();
                    }
                    // Enqueue it at the end of the queue of usable effects
                    effectQueue.Enqueue(effect);
                }
                else
                {
                    effect = new EditorEffect(effectName, isLineEffect);
                    effectQueue = new Queue<EditorEffect>();
                    effectQueue.Enqueue(effect);
                    EffectCache.Add(effectName, effectQueue);
                }
            }
            Activate(effect, position);
            return effect;
        }
        /// <summary>
        /// Deactivates the currently active effect.
        /// </summary>
        public void Deactivate()
        {
            Effect.Deactivate();
        }
    }
}
