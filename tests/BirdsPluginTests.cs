using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using CreatureManager;
using ItemManager;
using PieceManager;
using StatusEffectManager;
using UnityEngine;
using Xunit;

namespace Birds.Tests
{
    /// <summary>
    /// Tests in one xunit collection run one at a time, which these need because they share the
    /// static lists, the cfg file and Localization.instance.
    /// </summary>
    [Collection("Plugin")]
    public class BirdsPluginTests
    {
        private readonly LoadedPlugin _loaded;

        public BirdsPluginTests(LoadedPlugin loaded)
        {
            _loaded = loaded;
        }

        /// <summary>
        /// Single throws when no item or more than one item has the prefab, so a duplicate
        /// registration fails the test as well.
        /// </summary>
        private static Item RegisteredItem(string prefab) => Item.RegisteredItems.Single(i => i.Prefab == prefab);

        private static Creature RegisteredCreature(string prefab) =>
            Creature.RegisteredCreatures.Single(c => c.Prefab == prefab);

        /// <summary>
        /// Quality is left out. An example is "FeatherBlueJay_miratix x4, TrophyBlueJay_miratix
        /// x2".
        /// </summary>
        private static string Costs(ItemManager.RequiredResourceList list) =>
            string.Join(", ", list.Requirements.Select(r => $"{r.ItemName} x{r.Amount}"));

        /// <summary>
        /// Each drop reads as creature, chance in percent, then min..max, for example
        /// "Robin_miratix 50% 1..2", joined in the order the drops were added.
        /// </summary>
        private static string Drops(Item item) =>
            string.Join(", ", item.DropsFrom.Drops.Select(d => $"{d.Creature} {d.Chance}% {d.Min}..{d.Max}"));

        /// <summary>
        /// Indexing a DropList by a name that has no drop creates an empty drop. A missing drop
        /// therefore shows as "0% 0..0" instead of throwing, and it adds that name to the
        /// creature's Drops keys, which the last test reads.
        /// </summary>
        private static string Drop(Creature creature, string item) =>
            $"{creature.Drops[item].DropChance}% {creature.Drops[item].Amount.Min}..{creature.Drops[item].Amount.Max}";

        [Fact]
        public void BuildPiecesHaveTheirRecipesAtTheWorkbenchInTheBirdsCategory()
        {
            // Assert.Equal on arrays compares the order too, so the pieces must be registered in
            // this order.
            string[] pieces = BuildPiece.RegisteredPieces.Select(p =>
                $"{p.Prefab} ({p.Name.Texts["English"]}) at {p.Crafting.Table} in {p.Category.Category}: " +
                string.Join(", ", p.RequiredItems.Requirements.Select(r => $"{r.ItemName} x{r.Amount} {r.Recover}")))
                .ToArray();

            Assert.Equal(new[]
            {
                "Birdhouse_miratix (Birdhouse) at Workbench in Birds: TrophyRobin_miratix x6 True, " +
                "TrophyCardinal_miratix x8 True, TrophyBlueJay_miratix x5 True, FineWood x10 True",
                "BirdNest_miratix (Birdnest) at Workbench in Birds: TrophyOwl_miratix x6 True, " +
                "TrophyGoldenEagle_miratix x8 True, TrophyFinch_miratix x5 True, FineWood x10 True",
                "BirdCage_miratix (Bird Cage) at Workbench in Birds: FineWood x20 True, Bronze x10 True",
            }, pieces);
        }

        [Fact]
        public void CreaturesHaveTheirSpawnRulesNamesAndDrops()
        {
            // LocalizeKey can set only English, Korean and Spanish, so a count of 3 means each
            // creature has a name in all three.
            Assert.Equal(11, Creature.RegisteredCreatures.Count);
            Assert.All(Creature.RegisteredCreatures, c => Assert.Equal(3, c.Names.Texts.Count));

            Creature tern = RegisteredCreature("ArcticTern_miratix");
            Assert.Equal(Heightmap.Biome.Ocean, tern.Biome);
            // Both bounds are below zero, from -1000 to -5.
            Assert.Equal((-1000f, -5f), (tern.RequiredAltitude.Min, tern.RequiredAltitude.Max));
            Assert.Equal(SpawnTime.Always, tern.SpecificSpawnTime);
            Assert.Equal(
                new Dictionary<string, string>
                {
                    ["English"] = "Arctic Tern", ["Korean"] = "북극제비갈매기", ["Spanish"] = "Gaviota ártica"
                },
                tern.Names.Texts);
            Assert.Equal("100% 1..4", Drop(tern, "Feathers"));
            Assert.Equal("100% 1..2", Drop(tern, "BirdMeatSmall_miratix"));

            Creature duck = RegisteredCreature("Duck_miratix");
            Assert.Equal(SpawnTime.Night, duck.SpecificSpawnTime);
            // The flags combine as Meadows 1 | BlackForest 2 = 3, and the comparison needs exactly
            // these two bits.
            Assert.Equal(Heightmap.Biome.Meadows | Heightmap.Biome.BlackForest, duck.Biome);
            Assert.Equal("Pato", duck.Names.Texts["Spanish"]);
            // This check runs before the Drop call below, so it is not affected by the key that
            // indexing would add.
            Assert.Equal(new[] { "Feathers", "BirdMeatSmall_miratix" }, duck.Drops.Keys);
            Assert.Equal("100% 0..2", Drop(duck, "BirdMeatSmall_miratix"));
            // The duck must be the only creature that spawns only at night.
            Assert.Single(Creature.RegisteredCreatures, c => c.SpecificSpawnTime == SpawnTime.Night);
        }

        [Fact]
        public void FeathersTrophiesAndFrozenMeatDropFromTheirCreatures()
        {
            // Every feather and trophy item must have at least one creature that drops it.
            Assert.All(Item.RegisteredItems.Where(i => i.Prefab.StartsWith("Feather") || i.Prefab.StartsWith("Trophy")),
                i => Assert.NotEmpty(i.DropsFrom.Drops));
            Assert.Equal("Robin_miratix 50% 1..2", Drops(RegisteredItem("FeatherRobin_miratix")));
            // One item can drop from several creatures, listed in the order they were added.
            Assert.Equal("HornedOwl_miratix 50% 1..2, GiantHornedOwl_miratix 50% 3..5",
                Drops(RegisteredItem("FeatherOwl_miratix")));
            Assert.Equal("GiantHornedOwl_miratix 100% 1..1", Drops(RegisteredItem("TrophyGiantOwl_miratix")));
            Assert.Equal("BossEagle_miratix 100% 1..1", Drops(RegisteredItem("TrophyRoc_miratix")));
            Assert.Equal("GiantHornedOwl_miratix 100% 1..2", Drops(RegisteredItem("BirdMeatFrozen_miratix")));
        }

        [Fact]
        public void StewsAreMadeAtTheCauldronAndTheHelmetAtALevelTwoWorkbench()
        {
            // Single throws when an item lists more than one station, so every crafted item must
            // name exactly one.
            string[] recipes = Item.RegisteredItems.Where(i => i.Crafting.Stations.Count > 0)
                .Select(i => $"{i.Prefab} at {i.Crafting.Stations.Single().Table} {i.Crafting.Stations.Single().Level}: " +
                             Costs(i.RequiredItems))
                .ToArray();

            Assert.Equal(new[]
            {
                "HelmetBlueJay_miratix at Workbench 2: TrophyBlueJay_miratix x5, FeatherBlueJay_miratix x7",
                "BirdStew_miratix at Cauldron 1: BirdMeatSmall_miratix x2, Feathers x1, MushroomYellow x1",
                "RedStew_miratix at Cauldron 1: BirdMeatSmall_miratix x1, TrophyCardinal_miratix x1, Mushroom x2, Raspberry x2",
                "BirdNeckSoup_miratix at Cauldron 1: TrophyRobin_miratix x1, FeatherBlueJay_miratix x1, NeckTail x1",
                "BirdMarrowBroth_miratix at Cauldron 2: TrophyGoldenEagle_miratix x1, FeatherEagle_miratix x1",
                "OwlBroth_miratix at Cauldron 2: TrophyOwl_miratix x1, FeatherOwl_miratix x1, BoneFragments x1",
            }, recipes);
            // The upgrade cost is a separate list from the crafting cost checked above.
            Assert.Equal("FeatherBlueJay_miratix x4, TrophyBlueJay_miratix x2",
                Costs(RegisteredItem("HelmetBlueJay_miratix").RequiredUpgradeItems));
        }

        [Fact]
        public void StatusEffectsAndSoundPrefabsAreRegisteredByName()
        {
            Assert.Equal(new[] { "BirdShit", "Lightweight" }, CustomSE.RegisteredEffects.Select(e => e.Name));
            Assert.Equal(new[]
            {
                "sfx_build_hammer_wood_miratix_birds", "sfx_wood_destroyed_miratix_birds",
                "vfx_Place_workbench_miratix_birds", "sfx_BlueJay_alert", "sfx_Cardinal_alert", "sfx_Duck_alerty",
                "sfx_Robin_alert", "sfx_Finch_alert", "sfx_Finch_alert1", "sfx_Owl_alert", "sfx_Eagle_alert", "sfx_Tern",
            }, PrefabManager.RegisteredPrefabs.Select(p => p.name));
        }

        [Fact]
        public void FirstStartSavesTheLockSettingOnAndSynced()
        {
            // IndexOf gives -1 when the line is absent. A result above 0 also makes sure a line
            // exists above it.
            int setting = System.Array.IndexOf(_loaded.FirstCfg, "Lock Configuration = On");

            // Save writes each section's header before its entries.
            Assert.Equal("[1 - General]", _loaded.FirstCfg[0]);
            Assert.True(setting > 0);
            // Save writes the ## description, and any acceptable-values line, directly above the
            // key = value line, so the synced tag must end the line just above.
            Assert.EndsWith(" [Synced with Server]", _loaded.FirstCfg[setting - 1]);
        }

        [Fact]
        public void HandEditsOfTheCfgFileAreReloadedAndMalformedOnesAreRefused()
        {
            // Binding a section and key that are already bound returns the plug-in's own entry, so
            // the default and description given here are not used.
            ConfigEntry<BirdsPlugin.Toggle> locked = _loaded.Plugin.Config.Bind("1 - General", "Lock Configuration",
                BirdsPlugin.Toggle.On, new ConfigDescription(""));
            // The watcher must outlive a garbage collection to see the edits below.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            // The log is cleared so that the messages waited for below can only come from this
            // edit.
            _loaded.ClearLog();
            // Reload changes only the entries named in the file, so this one line is enough to set
            // the lock.
            File.WriteAllText(LoadedPlugin.CfgPath, "[1 - General]\nLock Configuration = Off\n");
            Assert.True(LoadedPlugin.WaitFor(() =>
                _loaded.Log.Contains("ReadConfigValues called") && locked.Value == BirdsPlugin.Toggle.Off));
            // Saving writes the value the entry now holds, so the file shows that the reloaded Off
            // was kept.
            _loaded.Plugin.Config.Save();
            Assert.Contains("Lock Configuration = Off", File.ReadAllLines(LoadedPlugin.CfgPath));

            _loaded.ClearLog();
            // "Maybe" is not a Toggle name, so converting it throws. Reload converts every value
            // before it sets any, so no entry changes.
            File.WriteAllText(LoadedPlugin.CfgPath, "[1 - General]\nLock Configuration = Maybe\n");
            Assert.True(LoadedPlugin.WaitFor(() =>
                _loaded.Log.Contains("There was an issue loading your cytelor.Birds.cfg") &&
                _loaded.Log.Contains("Please check your config entries for spelling and format!")));
            // The entry keeps Off from the previous edit, not the On given to Bind.
            Assert.Equal(BirdsPlugin.Toggle.Off, locked.Value);
        }

        [Fact]
        public void SetupLanguageLoadsEveryCsvFileInTheLanguageAskedFor()
        {
            // Korean is column 2 here and column 1 in the next file. Both files stay in the shared
            // settings list after this test.
            Localization.m_localizationSettings.Localizations.Add(new TextAsset("Key,English,Korean\nbird_duck,Duck,오리"));
            Localization.m_localizationSettings.Localizations.Add(new TextAsset("Key,Korean\nbird_robin,울새"));

            // The stub's SetupLanguage loads nothing, so these translations can only come from the
            // plug-in's patch.
            Localization.instance.SetupLanguage("Korean");

            Assert.Equal("오리", Localization.instance.m_translations["bird_duck"]);
            Assert.Equal("울새", Localization.instance.m_translations["bird_robin"]);
        }

        [Fact]
        public void DestroyingThePluginWritesTheCfgFileAgain()
        {
            // The file is deleted first, so a file found afterwards was written while Destroy ran
            // OnDestroy.
            File.Delete(LoadedPlugin.CfgPath);

            Object.Destroy(_loaded.Plugin);

            Assert.Contains("[1 - General]", File.ReadAllLines(LoadedPlugin.CfgPath));
        }

        [Fact]
        public void EveryMiratixNameInARecipeOrDropIsRegistered()
        {
            HashSet<string> registered = Item.RegisteredItems.Select(i => i.Prefab)
                .Concat(Creature.RegisteredCreatures.Select(c => c.Prefab)).ToHashSet();
            // The names in use are the costs of pieces and items, both crafting and upgrade, the
            // creatures that items drop from, and the items that creatures drop.
            IEnumerable<string> used = BuildPiece.RegisteredPieces.SelectMany(p => p.RequiredItems.Requirements.Select(r => r.ItemName))
                .Concat(Item.RegisteredItems.SelectMany(i => i.RequiredItems.Requirements.Concat(i.RequiredUpgradeItems.Requirements))
                    .Select(r => r.ItemName))
                .Concat(Item.RegisteredItems.SelectMany(i => i.DropsFrom.Drops.Select(d => d.Creature)))
                .Concat(Creature.RegisteredCreatures.SelectMany(c => c.Drops.Keys));

            // Only names ending in _miratix are checked. Game items such as FineWood and Bronze
            // are not registered by the plug-in.
            Assert.All(used.Where(name => name.EndsWith("_miratix")), name => Assert.Contains(name, registered));
        }
    }
}
