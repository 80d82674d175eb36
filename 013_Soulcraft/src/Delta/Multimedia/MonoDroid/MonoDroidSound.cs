using System.IO;
using Android.Runtime;
using Delta.ContentSystem;
using Delta.Utilities.Helpers;

namespace Delta.Multimedia.MonoDroid
{
    /// <summary>
    /// Sound from a PCM wave file of the content.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MonoDroidSound : Sound
    {
        private float length;

        public MonoDroidSound(string contentName)
            : base(contentName)
        {
        }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public override float Length
        {
            get { return length; }
        }

        public override bool IsDataLoaded
        {
            get { return CachedData != null; }
        }

        /// <summary>
        /// Reads the wave header and its PCM data.
        /// </summary>
        protected override object LoadData(string filename)
        {
            using (var reader = new BinaryReader(FileHelper.OpenFileAsStream(filename, useAssetManager: true)))
            {
                var waveFile = new RiffWaveFile(reader);
                waveFile.GetPCMData();
                return waveFile;
            }
        }

        protected override void UpdateData(object nativeData)
        {
            var waveFile = nativeData as RiffWaveFile;
            length = waveFile != null ? waveFile.Length : 0;
        }

        protected override SoundChannel CreateChannel()
        {
            return new MonoDroidSoundChannel(this);
        }
    }
}
