using Delta.Multimedia;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Engine
{
    internal static class Music
    {
        private static Delta.Multimedia.Music playingMusic = null;

        public static Delta.Multimedia.Music PlayingMusic
        {
            get { return playingMusic; }
        }

        /// <summary>
        /// Plays the music.
        /// </summary>
        public static Delta.Multimedia.Music Play(string music)
        {
            return Play(music, 1f);
        }

        /// <summary>
        /// Plays the music.
        /// </summary>
        public static Delta.Multimedia.Music Play(string music, float volume)
        {
            if (music == "")
            {
                Log.Warning("The music name is empty. Please check this!", false);
                return null;
            }
            // Nothing starts when either the requested volume or the global music setting is zero
            // or negative, and the current track keeps playing.
            if (volume <= 0f || Setup.MusicVolume <= 0f)
                return null;

            // Only one track plays at a time, so the previous one is stopped before its reference
            // is replaced.
            if (playingMusic != null)
                playingMusic.Stop();

            playingMusic = Delta.Multimedia.Music.Create(music);
            if (playingMusic != null)
            {
                // Effective volume is the requested volume times the setting, e.g. 0.5 with a
                // setting of 0.8 plays at 0.4.
                playingMusic.Volume = volume * Setup.MusicVolume;
                playingMusic.Looping = true;
                playingMusic.Play();
            }

            return playingMusic;
        }

        /// <summary>
        /// Pauses the music.
        /// </summary>
        public static void Pause()
        {
            Pause(playingMusic);
        }

        /// <summary>
        /// Pauses the music.
        /// </summary>
        public static void Pause(Delta.Multimedia.Music musicToPause)
        {
            if (musicToPause != null)
                musicToPause.Pause();
        }

        /// <summary>
        /// Resumes the music.
        /// </summary>
        public static void Resume()
        {
            if (playingMusic != null)
                playingMusic.Play();
        }

        /// <summary>
        /// Stops the music.
        /// </summary>
        public static void Stop()
        {
            Stop(playingMusic);
            playingMusic = null;
        }

        /// <summary>
        /// Stops the music.
        /// </summary>
        public static void Stop(Delta.Multimedia.Music musicToStop)
        {
            if (musicToStop != null)
                musicToStop.Stop();
        }

        /// <summary>
        /// Sets the volume for the music.
        /// </summary>
        /// <param name="volume">Value between 0 and 1.</param>
        public static void SetVolume(float volume)
        {
            // Unlike the other overloads, this value is applied as is and is not scaled by the
            // music setting.
            volume = MathHelper.Clamp(volume, 0, 1);
            if (playingMusic != null)
                playingMusic.Volume = volume;
        }

        /// <summary>
        /// Sets the volume for the music.
        /// </summary>
        /// <param name="volume">Value between 0 and 1.</param>
        public static void SetVolume(Delta.Multimedia.Music music, float volume)
        {
            // The volume is scaled by the music setting but not clamped here.
            if (music != null)
                music.Volume = volume * Setup.MusicVolume;
        }

        /// <summary>
        /// Gets the volume depending on the distance of two.
        /// </summary>
        /// <param name="sourcePosition">Position of the object to be heard.</param>
        /// <param name="destinationPosition">Position of the object the action comes from.</param>
        public static float GetVolume(Vector sourcePosition, Vector destinationPosition)
        {
            float distance = Vector.Distance(sourcePosition, destinationPosition);
            return GetVolume(distance);
        }

        /// <summary>
        /// Gets the volume depending on the distance.
        /// </summary>
        /// <param name="distance">Distance between the object to be heard and the listener.</param>
        public static float GetVolume(float distance)
        {
            // Volume falls linearly to zero at 25 units, e.g. a distance of 10 gives 1 - 10/25 =
            // 0.6; larger distances clamp to 0.
            float volume = 1 - distance / 25;
            return MathHelper.Clamp(volume, 0, 1);
        }

        public static void Dispose(Delta.Multimedia.Music musicToDispose)
        {
            if (musicToDispose != null)
            {
                musicToDispose.Dispose();
                // This only clears the local parameter; the caller's reference and the playing
                // track field are left unchanged.
                musicToDispose = null;
            }
        }
    }
}
