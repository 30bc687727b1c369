// Stand-in for ScriptHookVDotNet v3's script host: Script and ScriptSettings. The Raise methods are the host's side.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        // The script waits while the world goes on.
        public static void Wait(int ms)
        {
            // SHVDN's Wait yields the script while the game runs its frames, whereas this stub
            // moves the clock and the peds at once, with no ticks, no controls read and no frame
            // ended in between.
            Game.Advance(ms);
        }

        public void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
            Game.EndFrame();
        }

        public void RaiseKeyDown(Keys key)
        {
            KeyDown?.Invoke(this, new KeyEventArgs(key));
        }
    }

    public sealed class ScriptSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Paths are read as the host on Windows reads them; a missing file leaves every value at its default.
        public static ScriptSettings Load(string filename)
        {
            ScriptSettings settings = new ScriptSettings();
            string path = filename.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) return settings;

            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (equals > 0 && !line.StartsWith(";"))
                    settings.values[section + "]" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return settings;
        }

        public T GetValue<T>(string section, string name, T defaultValue)
        {
            if (!values.TryGetValue(section + "]" + name, out string text)) return defaultValue;
            try
            {
                if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), text, true);
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                return defaultValue;
            }
        }
    }
}
