// Stand-in for PieceManager, a library that loads build piece prefabs from an asset bundle and
// adds them to the game's build menu. The game is not here: it keeps what the plug-in gives it,
// in RegisteredPieces, and loads nothing.
using System.Collections.Generic;

namespace PieceManager
{
    public enum CraftingTable
    {
        Workbench
    }

    public class BuildPiece
    {
        public static readonly List<BuildPiece> RegisteredPieces = new();

        public BuildPiece(string assetBundleFileName, string prefabName, string folderName)
        {
            AssetBundle = assetBundleFileName;
            Prefab = prefabName;
            Folder = folderName;
            RegisteredPieces.Add(this);
        }

        public readonly string AssetBundle;
        public readonly string Prefab;
        public readonly string Folder;
        public readonly LocalizeKey Name = new();
        public readonly LocalizeKey Description = new();
        public readonly RequiredResourcesList RequiredItems = new();
        public readonly CraftingStationSetting Crafting = new();
        public readonly BuildPieceCategorySetting Category = new();
    }

    public class RequiredResourcesList
    {
        public readonly List<Requirement> Requirements = new();

        // Recover true gives the material back when the piece is deconstructed.
        public void Add(string itemName, int amount, bool recover) =>
            Requirements.Add(new Requirement(itemName, amount, recover));
    }

    public record Requirement(string ItemName, int Amount, bool Recover);

    public class CraftingStationSetting
    {
        public CraftingTable? Table;

        public void Set(CraftingTable table) => Table = table;
    }

    public class BuildPieceCategorySetting
    {
        public string? Category;

        public void Set(string category) => Category = category;
    }
}
