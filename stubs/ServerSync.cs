// Stand-in for ServerSync, a library that syncs settings from the game's server to its clients
// over the game's network. Neither the game nor its server is here: it only keeps the entries
// and the locking entry that it is given, and sends nothing.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
    public class ConfigSync
    {
        public ConfigSync(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string? DisplayName;
        public string? CurrentVersion;
        public string? MinimumRequiredVersion;
        public readonly List<object> Entries = new();
        public ConfigEntryBase? LockingEntry;

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            SyncedConfigEntry<T> syncedEntry = new(configEntry);
            Entries.Add(syncedEntry);
            return syncedEntry;
        }

        /// <summary>
        /// While the locking entry is On, only the server's admins may change synced entries.
        /// </summary>
        public ConfigEntry<T> AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig)
        {
            LockingEntry = lockingConfig;
            return lockingConfig;
        }
    }

    public class SyncedConfigEntry<T>
    {
        public SyncedConfigEntry(ConfigEntry<T> sourceConfig)
        {
            SourceConfig = sourceConfig;
        }

        public ConfigEntry<T> SourceConfig { get; }

        // False keeps the entry local, even while the configuration is locked.
        public bool SynchronizedConfig = true;
    }
}
