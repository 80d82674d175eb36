/*
 * Plays named sounds through the engine's sound class and scales every volume by the global sound
 * setting. A non-looping sound is skipped if the same name played within the last 200 ms. Looping
 * is handled here: Play registers such sounds and Tick starts them again once they stop. SoundMap
 * holds the last play time per name and doubles as the preload list. Looping sounds stay
 * registered until Stop, StopAll or Dispose removes them.
 */
namespace Soulcraft.Engine
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Delta.Multimedia;
    using static BralaVan.Settings;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;

    static internal class Sound
    {
        /// <summary>
        /// Minimum gap in milliseconds between two plays of the same non-looping sound.
        /// </summary>
        const long MinimumReplayTime = 200;

        static Dictionary<string, long> soundMap;

        static List<Delta.Multimedia.Sound> loopingSoundList;

        /// <summary>
        /// Number of known sound names, not the number of sounds playing.
        /// </summary>
        public static int Count
        {
            get
            {
                return SoundMap.Count;
            }
        }

        static Dictionary<string, long> SoundMap
        {
            get
            {
                if (soundMap == null)
                {
                    soundMap = new Dictionary<string, long>();
                }

                return soundMap;
            }
        }

        static List<Delta.Multimedia.Sound> LoopingSoundList
        {
            get
            {
                if (loopingSoundList == null)
                {
                    loopingSoundList = new List<Delta.Multimedia.Sound>();
                }

                return loopingSoundList;
            }
        }

        /// <summary>
        /// Must be called regularly for loops to continue, since Play always sets the engine's
        /// Looping flag to false.
        /// </summary>
        public static void Tick()
        {
            foreach (Delta.Multimedia.Sound sound in LoopingSoundList)
            {
                if (sound.State == MediaState.Stopped)
                {
                    sound.Play();
                }
            }
        }

        public static Delta.Multimedia.Sound Play(string sound)
        {
            return Play(sound, 1, false);
        }

        public static Delta.Multimedia.Sound Play(string sound, float volume)
        {
            return Play(sound, volume, false);
        }

        public static Delta.Multimedia.Sound Play(string sound, float volume, bool loop)
        {
            // Only an empty name is rejected with this warning; a zero volume is turned away
            // further down without one.
            if (sound == "")
            {
                Log.Warning("The sound name is empty or the volume is zero. Please check this!");
                return null;
            }

            if (!Debug.IsSoundEnabled)
            {
                return null;
            }

            float soundVolume = Setup.SoundVolume;

            // The final volume is volume times the global setting, e.g. 0.5 * 0.8 = 0.4.
            if (volume <= 0 || soundVolume <= 0)
            {
                return null;
            }

            long time = -MinimumReplayTime;
            SoundMap.TryGetValue(sound, out time);

            // A sound played at 1000 ms and requested again at 1150 ms is skipped, since 150 <=
            // 200; at 1201 ms it plays. Looping requests are never skipped.
            if (BralaVan.Time.Milliseconds - time <= MinimumReplayTime && !loop)
            {
                return null;
            }

            // Creates a new engine sound for every accepted play.
            Delta.Multimedia.Sound returnSound = Delta.Multimedia.Sound.Create(sound);

            if (returnSound != null)
            {
                returnSound.Volume = volume * soundVolume;
                returnSound.Looping = false;
                if (loop)
                {
                    LoopingSoundList.Add(returnSound);
                }
                returnSound.Play();
            }

            // The time is recorded even when Create returned null.
            SoundMap[sound] = BralaVan.Time.Milliseconds;

            return returnSound;
        }

        public static void Stop(Delta.Multimedia.Sound soundToStop)
        {
            if (soundToStop != null)
            {
                soundToStop.Stop();
                LoopingSoundList.Remove(soundToStop);
            }
        }

        /// <summary>
        /// Works on a copied array because Stop removes entries from LoopingSoundList. Only
        /// registered looping sounds are affected, and those whose Name is in ruleoutList keep
        /// playing.
        /// </summary>
        public static void StopAll(List<string> ruleoutList)
        {
            Delta.Multimedia.Sound[] sounds = new Delta.Multimedia.Sound[LoopingSoundList.Count];
            LoopingSoundList.CopyTo(sounds);

            for (int i = 0; i < sounds.Length; ++i)
            {
                bool allowStop = true;
                if (ruleoutList != null && ruleoutList.Contains(sounds[i].Name))
                {
                    allowStop = false;
                }

                if (allowStop)
                {
                    Stop(sounds[i]);
                }
            }
        }

        public static void StopAll()
        {
            StopAll(null);
        }

        /// <summary>
        /// Uses the same global multiplier as Play, so volumes stay consistent after a change.
        /// </summary>
        public static void SetVolume(Delta.Multimedia.Sound sound, float volume)
        {
            sound.Volume = volume * Setup.SoundVolume;
        }

        /// <summary>
        /// Puts the sound on the preload list; like Load, it is created once, on the first call.
        /// </summary>
        public static void Add(string soundName)
        {
            Load(soundName);
        }

        /// <summary>
        /// Creates the sound once per name and discards the instance. It stores -200 as the last
        /// play time so the first Play is not skipped.
        /// </summary>
        public static void Load(string soundName)
        {
            if (soundName != "" && !SoundMap.ContainsKey(soundName))
            {
                Delta.Multimedia.Sound.Create(soundName);
                SoundMap.Add(soundName, -MinimumReplayTime);
            }
        }
        public static float GetVolume(Vector sourcePosition, Vector destinationPosition)
        {
            float distance = Vector.Distance(sourcePosition, destinationPosition);
            return GetVolume(distance);
        }

        /// <summary>
        /// Full volume within 10 units, then a linear falloff that reaches 0 at 45 units; a
        /// distance of 27.5 gives 1 - 17.5 / 35 = 0.5.
        /// </summary>
        public static float GetVolume(float distance)
        {
            if (distance < 10)
            {
                distance = 0;
            }
            else
            {
                distance -= 10;
            }

            const float maxDistance = 35;

            float volume = 1 - (distance / maxDistance);

            return MathHelper.Clamp(volume, 0, 1);
        }

        public static List<string> GetPreloadList()
        {
            return SoundMap.Keys.ToList();
        }

        /// <summary>
        /// Releases the engine resources for the name, forgets it, and stops every registered
        /// looping sound with that name.
        /// </summary>
        public static void Dispose(string soundName)
        {
            if (SoundMap.ContainsKey(soundName))
            {
                Delta.Multimedia.Sound.DisposeSound(soundName);
                SoundMap.Remove(soundName);

                Delta.Multimedia.Sound removeSound = null;

                foreach (Delta.Multimedia.Sound item in Sound.LoopingSoundList)
                {
                    if (item.Name == soundName)
                    {
                        item.Stop();
                        removeSound = item;
                    }
                }

                if (removeSound != null)
                {
                    // Removal happens after the loop because changing a List during a foreach over
                    // it throws.
                    LoopingSoundList.RemoveAll(s => s.Name == soundName);
                }
            }
            else
            {
                Log.Warning("Trying to remove the sound '" + soundName + "', that is not in the preloading list.");
            }
        }

        /// <summary>
        /// Errors from the engine while disposing are ignored. The map and the looping list are
        /// cleared either way, and looping sounds are dropped from the list without being stopped.
        /// </summary>
        public static void DisposeAll()
        {
            try
            {
                foreach (string soundName in SoundMap.Keys)
                {
                    Delta.Multimedia.Sound.DisposeSound(soundName);
                }
            }
            catch
            {
            }

            SoundMap.Clear();

            LoopingSoundList.Clear();
        }
    }
}
