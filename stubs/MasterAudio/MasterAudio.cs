// Stand-in for the DarkTonic Master Audio package: sound groups played by name, with no sound, only a record of what plays.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Keeps the names of the sound groups playing now, one entry per play.
    /// </summary>
    public class MasterAudio
    {
        public static readonly List<string> Playing = new List<string>();

        public static void PlaySound(string sType)
        {
            Playing.Add(sType);
        }

        public static void StopAllOfSound(string sType)
        {
            Playing.RemoveAll(s => s == sType);
        }

        public static void StopEverything()
        {
            Playing.Clear();
        }
    }
}
