// Stand-in for ItemManager, a library that loads item prefabs from an asset bundle and injects
// them, with their recipes and drops, into the running game. The game is not here: it keeps what
// the plug-in gives it, in RegisteredItems and RegisteredPrefabs, and loads nothing.
using System.Collections.Generic;
using UnityEngine;

namespace ItemManager
{
    public enum CraftingTable
    {
        Workbench,
        Cauldron
    }

    public class Item
    {
        public static readonly List<Item> RegisteredItems = new();

        public Item(string assetBundleFileName, string prefabName, string folderName)
        {
            AssetBundle = assetBundleFileName;
            Prefab = prefabName;
            Folder = folderName;
            RegisteredItems.Add(this);
        }

        public readonly string AssetBundle;
        public readonly string Prefab;
        public readonly string Folder;
        public readonly LocalizeKey Name = new();
        public readonly LocalizeKey Description = new();
        public readonly DropTargets DropsFrom = new();
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourceList RequiredItems = new();
        public readonly RequiredResourceList RequiredUpgradeItems = new();
    }

    public class DropTargets
    {
        public readonly List<DropTarget> Drops = new();

        // Chance is a percentage; each kill rolls an amount from min to max.
        public void Add(string creatureName, float chance, int min, int max) =>
            Drops.Add(new DropTarget(creatureName, chance, min, max));
    }

    public record DropTarget(string Creature, float Chance, int Min, int Max);

    public class CraftingStationList
    {
        public readonly List<CraftingStationConfig> Stations = new();

        public void Add(CraftingTable table, int level) => Stations.Add(new CraftingStationConfig(table, level));
    }

    public record CraftingStationConfig(CraftingTable Table, int Level);

    public class RequiredResourceList
    {
        public readonly List<Requirement> Requirements = new();

        public void Add(string itemName, int amount, int quality) =>
            Requirements.Add(new Requirement(itemName, amount, quality));
    }

    public record Requirement(string ItemName, int Amount, int Quality);

    public static class PrefabManager
    {
        public static readonly List<GameObject> RegisteredPrefabs = new();

        public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, string folderName)
        {
            GameObject prefab = new(prefabName);
            RegisteredPrefabs.Add(prefab);
            return prefab;
        }
    }
}
