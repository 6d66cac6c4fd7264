// Stand-in for BepInEx, the loader that runs the plug-in inside the game; it is not on this
// machine. The loader parts are plain: the plug-in attribute, the base class that gives each
// plug-in its config file, the game's folders, main-thread dispatch and console logging. The
// config file does its real work: it binds entries, saves them as text and reloads hand edits.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        /// <summary>
        /// Each plug-in gets its own file, named after the GUID in its BepInPlugin attribute, in
        /// the shared config folder.
        /// </summary>
        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>()!.GUID;
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, guid + ".cfg"));
        }

        public ConfigFile Config { get; }
    }

    public static class Paths
    {
        // The game is started from its own folder, so that is where BepInEx keeps its files.
        public static string ConfigPath { get; } =
            Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }

    public static class ThreadingHelper
    {
        public static ISynchronizeInvoke SynchronizingObject { get; } = new CallerThread();

        /// <summary>
        /// There is no engine main thread here, so every call runs on the thread that makes it.
        /// </summary>
        private sealed class CallerThread : ISynchronizeInvoke
        {
            public bool InvokeRequired => false;

            public IAsyncResult BeginInvoke(Delegate method, object?[]? args) =>
                Task.FromResult(method.DynamicInvoke(args));

            public object? EndInvoke(IAsyncResult result) => ((Task<object?>)result).Result;

            public object? Invoke(Delegate method, object?[]? args) => method.DynamicInvoke(args);
        }
    }
}

namespace BepInEx.Logging
{
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }

    public class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public string SourceName { get; }

        public void LogDebug(object data) => Log("Debug", data);

        public void LogError(object data) => Log("Error", data);

        // One line a message, naming the level and the source, as the game's console shows it.
        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// A plain text file of [section] lines, ## description lines and key = value lines. Values
    /// are written and read through their type's TypeConverter, so enums are stored by name.
    /// </summary>
    public class ConfigFile
    {
        // In the order they were bound, which is the order Save writes them in.
        private readonly List<ConfigEntryBase> _entries = new();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
        }

        public string ConfigFilePath { get; }

        /// <summary>
        /// Binding the same section and key again returns the entry bound first. A new entry
        /// takes the value saved in the file, else the default, and is saved at once so that the
        /// file lists it.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            if (_entries.Find(e => e.Section == section && e.Key == key) is ConfigEntry<T> bound)
            {
                return bound;
            }

            ConfigEntry<T> entry = new(section, key, defaultValue, configDescription);
            try
            {
                if (ReadFile().TryGetValue((section, key), out string? saved))
                {
                    entry.BoxedValue = Convert(saved, typeof(T));
                }
            }
            catch (Exception)
            {
                // A file or value that no longer reads leaves the default; the save below
                // writes the file anew.
            }

            _entries.Add(entry);
            Save();
            return entry;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath)!);
            StringBuilder text = new();
            foreach (IGrouping<string, ConfigEntryBase> section in _entries.GroupBy(e => e.Section))
            {
                text.AppendLine($"[{section.Key}]").AppendLine();
                foreach (ConfigEntryBase entry in section)
                {
                    text.AppendLine("## " + entry.Description.Description);
                    if (entry.Description.AcceptableValues != null)
                    {
                        text.AppendLine(entry.Description.AcceptableValues.ToDescriptionString());
                    }

                    string value = TypeDescriptor.GetConverter(entry.SettingType).ConvertToInvariantString(entry.BoxedValue)!;
                    text.AppendLine($"{entry.Key} = {value}").AppendLine();
                }
            }

            File.WriteAllText(ConfigFilePath, text.ToString());
        }

        /// <summary>
        /// Every line is read and every value converted before any entry changes, so a malformed
        /// file throws and leaves all entries as they were.
        /// </summary>
        public void Reload()
        {
            Dictionary<(string Section, string Key), string> saved = ReadFile();
            List<(ConfigEntryBase Entry, object? Value)> changes = new();
            foreach (ConfigEntryBase entry in _entries)
            {
                if (saved.TryGetValue((entry.Section, entry.Key), out string? text))
                {
                    changes.Add((entry, Convert(text, entry.SettingType)));
                }
            }

            foreach ((ConfigEntryBase entry, object? value) in changes)
            {
                entry.BoxedValue = value;
            }
        }

        private static object? Convert(string text, Type settingType) =>
            TypeDescriptor.GetConverter(settingType).ConvertFromInvariantString(text);

        private Dictionary<(string Section, string Key), string> ReadFile()
        {
            Dictionary<(string Section, string Key), string> values = new();
            if (!File.Exists(ConfigFilePath))
            {
                return values;
            }

            string section = "";
            foreach (string rawLine in File.ReadAllLines(ConfigFilePath))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith('#'))
                {
                    continue;
                }

                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    section = line[1..^1];
                    continue;
                }

                int equals = line.IndexOf('=');
                if (equals < 0)
                {
                    throw new FormatException($"Not a section, comment or setting: {rawLine}");
                }

                values[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
            }

            return values;
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(string section, string key, Type settingType, ConfigDescription description)
        {
            Section = section;
            Key = key;
            SettingType = settingType;
            Description = description;
        }

        public string Section { get; }
        public string Key { get; }
        public Type SettingType { get; }
        public ConfigDescription Description { get; }
        public abstract object? BoxedValue { get; set; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigEntry(string section, string key, T defaultValue, ConfigDescription description)
            : base(section, key, typeof(T), description)
        {
            Value = defaultValue;
        }

        public T Value { get; set; }

        public override object? BoxedValue
        {
            get => Value;
            set => Value = (T)value!;
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase? acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }

        public string Description { get; }
        public AcceptableValueBase? AcceptableValues { get; }
        public object[] Tags { get; }
    }

    public abstract class AcceptableValueBase
    {
        protected AcceptableValueBase(Type valueType)
        {
            ValueType = valueType;
        }

        public Type ValueType { get; }

        public abstract object Clamp(object value);

        public abstract bool IsValid(object value);

        public abstract string ToDescriptionString();
    }

    public struct KeyboardShortcut
    {
        public static readonly IEnumerable<KeyCode> AllKeyCodes = Enum.GetValues<KeyCode>();
    }
}
