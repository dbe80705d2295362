// Stand-in for Windows.Phone.Speech.Synthesis.SpeechSynthesizer: records what it is asked to say.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.Phone.Speech.Synthesis
{
	public sealed class SpeechSynthesizer
	{
		/// <summary>Every text spoken, in order, for the host and tests to read.</summary>
		public static List<string> Spoken { get; } = new List<string>();

		public Task SpeakTextAsync(string content)
		{
			lock (Spoken) Spoken.Add(content);
			return Task.CompletedTask;
		}
	}
}
