// Stand-in for ScriptHookVDotNet v3's GTA.UI: what the screen would show is written to standard output, a line each.
using System;

namespace GTA.UI
{
    public enum Font { ChaletLondon }

    public static class Screen
    {
        /// <summary>
        /// This stub prints at once and ignores time, whereas the game fades the screen over time
        /// milliseconds.
        /// </summary>
        public static void FadeOut(int time)
        {
            Console.WriteLine("[fade] out");
        }

        public static void FadeIn(int time)
        {
            Console.WriteLine("[fade] in");
        }

        public static void ShowSubtitle(string message)
        {
            ShowSubtitle(message, 2500);
        }

        public static void ShowSubtitle(string message, int duration)
        {
            Console.WriteLine("[subtitle] " + message);
        }

        public static void ShowHelpText(string helpText, int duration, bool beep, bool looped)
        {
            Console.WriteLine("[help] " + helpText);
        }
    }

    public static class Notification
    {
        public static void PostTicker(string message, bool isImportant, bool cacheMessage)
        {
            Console.WriteLine("[ticker] " + message);
        }
    }
}
