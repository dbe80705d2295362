/*
 * Plays short alert sounds chosen by SoundsEnumeration and maps each sound to and from the display
 * names used in settings. Play loads the wav for the sound on every call and swallows any error,
 * so a failed sound is silent. GetSoundName and GetSoundFromName round-trip the four names listed
 * by GetSoundNames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace MyTrax.Model
{
    public class Sound
    {
        /// <summary>
        /// Returns without doing anything when disabled or when NoSound is given. Errors opening or
        /// playing the file are ignored.
        /// </summary>
        public static void Play(SoundsEnumeration sound, bool enabled = true)
        {
            try
            {
                if (!enabled)
                {
                    return;
                }
                if (sound == SoundsEnumeration.NoSound)
                {
                    return;
                }
                string audio_file = GetSoundFile(sound);
                if (!string.IsNullOrEmpty(audio_file))
                {
                    using (Stream audio_stream = TitleContainer.OpenStream(audio_file))
                    {
                        if (audio_stream != null)
                        {
                            SoundEffect sound_effect = SoundEffect.FromStream(audio_stream);
                            // Pumps the XNA framework dispatcher, which XNA audio needs when it is
                            // not driven by an XNA game loop.
                            FrameworkDispatcher.Update();
                            sound_effect.Play();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // NOP
            }
        }

        protected static string GetSoundFile(SoundsEnumeration sound)
        {
            switch (sound)
            {
                case SoundsEnumeration.Bing:
                    return "Sounds/bing1.wav";

                case SoundsEnumeration.Beep:
                    return "Sounds/beep.wav";

                case SoundsEnumeration.Alarm:
                    return "Sounds/alarm2.wav";
            }
            // NoSound and any unlisted value map to an empty path, which Play skips.
            return string.Empty;
        }

        public static string GetSoundName(SoundsEnumeration sound)
        {
            switch (sound)
            {
                case SoundsEnumeration.Bing:
                    return "Bing";
                    
                case SoundsEnumeration.Beep:
                    return "Beep";
                    
                case SoundsEnumeration.Alarm:
                    return "Alarm";

                case SoundsEnumeration.NoSound:
                    return "No";
            }
            return string.Empty;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and name must not be null. Any unrecognised name
        /// falls back to Beep.
        /// </summary>
        public static SoundsEnumeration GetSoundFromName(string name)
        {
            if (name.Equals("Bing"))
            {
                return SoundsEnumeration.Bing;
            }
            if (name.Equals("Beep"))
            {
                return SoundsEnumeration.Beep;
            }
            if (name.Equals("Alarm"))
            {
                return SoundsEnumeration.Alarm;
            }
            if (name.Equals("No"))
            {
                return SoundsEnumeration.NoSound;
            }
            // default to this
            return SoundsEnumeration.Beep;
        }

        public static List<string> GetSoundNames()
        {
            // Uses the same strings GetSoundFromName accepts, in display order.
            List<string> names = new List<string>();
            names.Add("No");
            names.Add("Beep");
            names.Add("Bing");
            names.Add("Alarm");
            return names;
        }
    }
}
