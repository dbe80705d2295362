// Stand-in for Microsoft.Xna.Framework.Audio.SoundEffect: Play records the sound (no audio output).
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
	public sealed class SoundEffect
	{
		/// <summary>Every sound played, in order, for the host and tests to read.</summary>
		public static List<SoundEffect> Played { get; } = new List<SoundEffect>();

		/// <summary>The file the sound was read from, where it came from one.</summary>
		public string Name { get; private set; }

		public static SoundEffect FromStream(Stream stream) => new SoundEffect { Name = (stream as FileStream)?.Name };

		public void Play()
		{
			lock (Played) Played.Add(this);
		}
	}
}
