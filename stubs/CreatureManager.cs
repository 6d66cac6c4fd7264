// Stand-in for CreatureManager, a library that loads creature prefabs from an asset bundle and
// adds their spawn rules, names and drops to the running game. The game is not here: it keeps
// what the plug-in gives it, in RegisteredCreatures, and spawns nothing.
using System;
using System.Collections.Generic;

namespace CreatureManager
{
    public enum SpawnTime
    {
        Day,
        Night,
        Always
    }

    public enum GlobalKey
    {
        None
    }

    public enum SpawnArea
    {
        Everywhere
    }

    public enum Forest
    {
        Both
    }

    // One bit a weather, so that a spawn rule can allow several.
    [Flags]
    public enum Weather
    {
        ClearSkies = 1,
        MeadowsClearSkies = 2,
        LightRain = 4,
        Rain = 8,
        MountainSnow = 16,
        MountainBlizzard = 32,
        Fog = 64
    }

    public struct Range
    {
        public Range(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min;
        public float Max;
    }

    public class Creature
    {
        public static readonly List<Creature> RegisteredCreatures = new();

        public Creature(string assetBundleFileName, string prefabName, string folderName)
        {
            AssetBundle = assetBundleFileName;
            Prefab = prefabName;
            Folder = folderName;
            RegisteredCreatures.Add(this);
        }

        public readonly string AssetBundle;
        public readonly string Prefab;
        public readonly string Folder;
        public readonly LocalizeKey Names = new();
        public readonly DropList Drops = new();

        public bool CanBeTamed { get; set; }
        public string FoodItems { get; set; } = "";
        public bool ConfigurationEnabled { get; set; }
        public bool CanSpawn { get; set; }
        public SpawnTime SpecificSpawnTime { get; set; }
        public Range RequiredAltitude { get; set; }
        public Range RequiredOceanDepth { get; set; }
        public GlobalKey RequiredGlobalKey { get; set; }
        public Heightmap.Biome Biome { get; set; }
        public SpawnArea SpecificSpawnArea { get; set; }
        public Range GroupSize { get; set; }
        public int CheckSpawnInterval { get; set; }
        public float SpawnChance { get; set; }
        public Forest ForestSpawn { get; set; }
        public int SpawnAltitude { get; set; }
        public bool CanHaveStars { get; set; }
        public bool AttackImmediately { get; set; }
        public int Maximum { get; set; }
        public Weather RequiredWeather { get; set; }

        // The same names every call, so that each language can be set by a call of its own.
        public LocalizeKey Localize() => Names;
    }

    /// <summary>
    /// Drops by item name. Indexing by a name that has no drop yet creates it.
    /// </summary>
    public class DropList : Dictionary<string, Drop>
    {
        public new Drop this[string item] => TryGetValue(item, out Drop? drop) ? drop : base[item] = new();
    }

    public class Drop
    {
        public Range Amount;
        public float DropChance;
    }
}
