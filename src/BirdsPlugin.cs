/*
 * Registers the game content for a set of birds at plug-in load: three build pieces, two status
 * effects, a dozen effect prefabs, eleven creatures with spawn rules, drops and translations, and
 * the feather, trophy, meat, food and helmet items, all loaded by prefab name from the "prey"
 * asset bundle. Awake does everything in one pass: first a server lock config entry, then the
 * piece, creature and item registrations, and last Harmony patching and a file watcher. These
 * registrations are tied together only by prefab name strings, so a creature's drop table, an
 * item's DropsFrom entries and every recipe must spell the same names. The watcher reloads the
 * config when the file changes on disk, and OnDestroy saves it. A Harmony prefix replaces the
 * game's language setup with a loop that loads each localization CSV for the chosen language.
 */
using System;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ItemManager;
using PieceManager;
using JetBrains.Annotations;
using UnityEngine;
using ServerSync;
using static ItemManager.PrefabManager;
using System.ComponentModel;
using static Heightmap;

namespace Birds
{
    /// <summary>
    /// BepInEx identifies the plug-in by the GUID. It also names the plug-in's own Config file
    /// after the GUID, which is why ConfigFileName below is built from the same constant.
    /// </summary>
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    public class BirdsPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Used as the log source name, the ServerSync display name and the custom build category
        /// set on all three pieces.
        /// </summary>
        internal const string ModName = "Birds";
        /// <summary>
        /// Passed to the BepInPlugin attribute and, twice, to ConfigSync, so changing it changes
        /// which peers ServerSync accepts.
        /// </summary>
        internal const string ModVersion = "0.2.1";
        internal const string Author = "cytelor";
        /// <summary>
        /// Built as the author constant, a dot, then ModName. It also keys the Harmony instance and
        /// the ConfigSync instance, so all three share one identity.
        /// </summary>
        private const string ModGUID = Author + "." + ModName;
        /// <summary>
        /// Gives the GUID followed by ".cfg", the same file name BepInEx uses for this plug-in's
        /// Config. That lets the watcher filter and the existence check reach the file that
        /// Config.Reload reads.
        /// </summary>
        private static string ConfigFileName = ModGUID + ".cfg";
        /// <summary>
        /// The directory separator is added by hand between the BepInEx config directory and the
        /// file name. Only ReadConfigValues reads this path, to check that the file exists.
        /// </summary>
        private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;

        internal static string ConnectionError = "";

        /// <summary>
        /// Static, so the nested patch class and the watcher callback can log through the same
        /// "Birds" source without an instance.
        /// </summary>
        public static readonly ManualLogSource BirdsLogger =
        BepInEx.Logging.Logger.CreateLogSource(ModName);

        /// <summary>
        /// One Harmony instance keyed by the GUID. PatchAll at the end of Awake applies every
        /// HarmonyPatch class in this assembly through it.
        /// </summary>
        private readonly Harmony _harmony = new Harmony(ModGUID);
        /// <summary>
        /// Sets both CurrentVersion and MinimumRequiredVersion to ModVersion, so ServerSync
        /// requires connecting peers to report at least this exact version. Every entry created
        /// through config&lt;T&gt; is registered on this instance.
        /// </summary>
        private static readonly ConfigSync ConfigSync = new ConfigSync(ModGUID)
            { DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion };

        public Texture2D? tex;
        private Sprite mySprite;
        private SpriteRenderer sr;
        /// <summary>
        /// The null-forgiving initializer stands until Awake assigns it. This entry is bound before
        /// anything else in Awake so that it exists before the content registrations.
        /// </summary>
        private static ConfigEntry<Toggle> _serverConfigLocked = null!;
        // Held for the plug-in's lifetime: a watcher that nothing references is garbage collected
        // and stops raising events, which would end the reloading of hand edits.
        private FileSystemWatcher? _watcher;

        /// <summary>
        /// The explicit 1 and 0 matter because ServerSync reads the locking entry as a number, and
        /// a nonzero value (On) locks the configuration.
        /// </summary>
        public enum Toggle
        {
            On = 1,
            Off = 0
        }

        /// <summary>
        /// All registration happens in this one method, and the order is fixed. The lock entry
        /// comes first. Patching and the watcher come last, after every piece, creature and item
        /// has been constructed.
        /// </summary>
        public void Awake()
        {

            // Goes through the config<T> helper, so this entry is synced with the server and its
            // description gains the " [Synced with Server]" suffix.
            _serverConfigLocked = config("1 - General", "Lock Configuration", Toggle.On,
                "If on, the configuration is locked and can be changed by server admins only.");
            // The returned value is discarded. Registering the entry as the lock is enough for
            // ServerSync to stop non-admin clients from changing synced values while it is On.
            _ = ConfigSync.AddLockingConfigEntry(_serverConfigLocked);

            // Loads the "Birdhouse_miratix" prefab from the "prey" bundle in the "assets" folder,
            // the same three-part pattern that every piece, creature and item below follows.
            BuildPiece birdhouse = new("prey", "Birdhouse_miratix", "assets");
            birdhouse.Name.English("Birdhouse");
            birdhouse.Description.English("This birdhouse tends to attract quite the crowd");
            // The true flag makes the material recoverable when the piece is deconstructed. The
            // trophy names must match the Item registrations below, e.g. "TrophyRobin_miratix".
            birdhouse.RequiredItems.Add("TrophyRobin_miratix", 6, true);
            birdhouse.RequiredItems.Add("TrophyCardinal_miratix", 8, true);
            birdhouse.RequiredItems.Add("TrophyBlueJay_miratix", 5, true);
            birdhouse.RequiredItems.Add("FineWood", 10, true);
            // Placing the piece needs a workbench in range.
            birdhouse.Crafting.Set(PieceManager.CraftingTable.Workbench);
            // Files the piece under a custom hammer category named after ModName, "Birds", shared
            // by all three pieces.
            birdhouse.Category.Set(ModName);

            // Trophy costs here use the eagle, horned owl and finch trophies. Each of these is
            // registered further down with a 100 drop chance from its creature.
            BuildPiece birdnest = new("prey", "BirdNest_miratix", "assets");
            birdnest.Name.English("Birdnest");
            birdnest.Description.English("This birdnest attracts quite the vicious crowd");
            // This needs the Horned Owl trophy ("TrophyOwl_miratix"), not the Giant Horned Owl
            // trophy, which is registered as "TrophyGiantOwl_miratix".
            birdnest.RequiredItems.Add("TrophyOwl_miratix", 6, true);
            birdnest.RequiredItems.Add("TrophyGoldenEagle_miratix", 8, true);
            birdnest.RequiredItems.Add("TrophyFinch_miratix", 5, true);
            birdnest.RequiredItems.Add("FineWood", 10, true);
            birdnest.Crafting.Set(PieceManager.CraftingTable.Workbench);
            birdnest.Category.Set(ModName);

            // Unlike the other two pieces, the cage needs no trophies, only FineWood and Bronze,
            // both recoverable on deconstruction.
            BuildPiece birdcage = new("prey", "BirdCage_miratix", "assets");
            birdcage.Name.English("Bird Cage");
            birdcage.Description.English("This cage may keep your birds safe");
            birdcage.RequiredItems.Add("FineWood", 20, true);
            birdcage.RequiredItems.Add("Bronze", 10, true);
            birdcage.Crafting.Set(PieceManager.CraftingTable.Workbench);
            birdcage.Category.Set(ModName);

            // Both status effects come from the same bundle. Only construction happens here, and
            // the two locals are not read again in this method.
            StatusEffectManager.CustomSE BirdShit = new("prey", "BirdShit", "assets");
            StatusEffectManager.CustomSE Lightweight = new("prey", "Lightweight", "assets");

            // Effect and sound prefabs are loaded and registered through PrefabManager. None of
            // the returned GameObjects is read again in this method.
            GameObject buildHammerSound = RegisterPrefab("prey", "sfx_build_hammer_wood_miratix_birds", "assets");
            GameObject woodDestroyedSound = RegisterPrefab("prey", "sfx_wood_destroyed_miratix_birds", "assets");
            GameObject placeWorkbenchEffect = RegisterPrefab("prey", "vfx_Place_workbench_miratix_birds", "assets");
            GameObject blueJayAlert = RegisterPrefab("prey", "sfx_BlueJay_alert", "assets");
            GameObject cardinalAlert = RegisterPrefab("prey", "sfx_Cardinal_alert", "assets");
            GameObject duckAlert = RegisterPrefab("prey", "sfx_Duck_alerty", "assets");
            GameObject robinAlert = RegisterPrefab("prey", "sfx_Robin_alert", "assets");
            GameObject finchAlert = RegisterPrefab("prey", "sfx_Finch_alert", "assets");
            GameObject finchAlert1 = RegisterPrefab("prey", "sfx_Finch_alert1", "assets");
            GameObject owlAlert = RegisterPrefab("prey", "sfx_Owl_alert", "assets");
            GameObject eagleAlert = RegisterPrefab("prey", "sfx_Eagle_alert", "assets");
            GameObject ternSound = RegisterPrefab("prey", "sfx_Tern", "assets");
            
            // The Giant Horned Owl is the rarest spawn here. The chance is rolled at most once per
            // 2500 check interval, it needs the Deep North in daytime above altitude 5, and at
            // most one can exist. The group size range starting at 0 allows a spawn attempt to
            // produce none.
            CreatureManager.Creature giantHornedOwl = new("prey", "GiantHornedOwl_miratix", "assets")
            {
                CanBeTamed = true,
                FoodItems = "TrophyFenring",
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Day,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.DeepNorth,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(0, 1),
                CheckSpawnInterval = 2500,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                SpawnAltitude = 20,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1,
            };

            // Each Localize() call sets one language's display name. English, Korean and Spanish
            // are given for every creature.
            giantHornedOwl.Localize().English("Giant Horned Owl");
            giantHornedOwl.Localize().Korean("대왕뿔올빼미");
            giantHornedOwl.Localize().Spanish("El Owl Grande");

            // The Drops indexer is keyed by item prefab name, so "BirdMeatLarge_miratix" must
            // match the Item registered below. The giant owl drops 5–8 Feathers and 2–3 large
            // meat, both with DropChance 100.
            giantHornedOwl.Drops["Feathers"].Amount = new CreatureManager.Range(5, 8);
            giantHornedOwl.Drops["Feathers"].DropChance = 100;
            giantHornedOwl.Drops["BirdMeatLarge_miratix"].Amount = new CreatureManager.Range(2, 3);
            giantHornedOwl.Drops["BirdMeatLarge_miratix"].DropChance = 100;


            // The tern is the only sea bird. Its RequiredAltitude of −1000 to −5 means it spawns
            // only where the ground lies at least 5 below sea level in the Ocean biome. With
            // SpawnTime.Always and a 500 interval, it is checked more often than any other
            // creature here.
            CreatureManager.Creature tern = new("prey", "ArcticTern_miratix","assets")
            {
                ConfigurationEnabled = true,
                CanBeTamed = true,
                FoodItems = "Bread",
                CanSpawn = true,
                Biome = Biome.Ocean,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                RequiredAltitude = new CreatureManager.Range(-1000, -5),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                CheckSpawnInterval = 500,
                SpawnChance = 10,
                SpawnAltitude = 20,
                GroupSize = new CreatureManager.Range(0, 1),
                Maximum = 1,
                SpecificSpawnTime = CreatureManager.SpawnTime.Always,
            };
            // Tern drops mirror the small birds: 1–4 Feathers and 1–2 small meat, both at
            // DropChance 100.
            tern.Localize().English("Arctic Tern");
            tern.Localize().Korean("북극제비갈매기");
            tern.Localize().Spanish("Gaviota ártica");
            
            tern.Drops["Feathers"].Amount = new CreatureManager.Range(1, 4);
            tern.Drops["Feathers"].DropChance = 100;
            tern.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(1, 2);
            tern.Drops["BirdMeatSmall_miratix"].DropChance = 100;

            // The Roc has the same spawn block as the giant owl except for the biome (Plains) and
            // a lower SpawnChance, 8 instead of 10. It also drops only 1–2 large meat rather than
            // 2–3.
            CreatureManager.Creature bossEagle = new("prey", "BossEagle_miratix", "assets")
            {
                CanBeTamed = true,
                FoodItems = "TrophyLox",
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Day,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Plains,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(0, 1),
                CheckSpawnInterval = 2500,
                SpawnChance = 8,
                ForestSpawn = CreatureManager.Forest.Both,
                SpawnAltitude = 20,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1,
            };
            bossEagle.Localize().English("Roc");
            bossEagle.Localize().Korean("로크");
            bossEagle.Localize().Spanish("La Roca");

            bossEagle.Drops["Feathers"].Amount = new CreatureManager.Range(5, 8);
            bossEagle.Drops["Feathers"].DropChance = 100;
            bossEagle.Drops["BirdMeatLarge_miratix"].Amount = new CreatureManager.Range(1, 2);
            bossEagle.Drops["BirdMeatLarge_miratix"].DropChance = 100;


            // The golden eagle's GroupSize of 1 to 1 means a successful spawn always yields
            // exactly one bird. Taming food is WolfFang.
            CreatureManager.Creature eagle = new("prey", "GoldenEagle_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanBeTamed = true,
                FoodItems = "WolfFang",
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Always,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Mountain,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 1),
                CheckSpawnInterval = 1200,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1,
            };
            eagle.Localize().English("Golden Eagle");
            eagle.Localize().Korean("검독수리");
            eagle.Localize().Spanish("Águila Real");

            eagle.Drops["Feathers"].Amount = new CreatureManager.Range(1, 4);
            eagle.Drops["Feathers"].DropChance = 100;
            eagle.Drops["BirdMeatLarge_miratix"].Amount = new CreatureManager.Range(1, 1);
            eagle.Drops["BirdMeatLarge_miratix"].DropChance = 100;

            // The horned owl and all small birds below share the same seven-weather flag set. A
            // Weather value combined with | lets any one of the listed conditions satisfy the
            // requirement.
            CreatureManager.Creature owl = new("prey", "HornedOwl_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                CanBeTamed = true,
                FoodItems = "BoneFragments",
                SpecificSpawnTime = CreatureManager.SpawnTime.Always,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.BlackForest,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 1),
                CheckSpawnInterval = 1000,
                SpawnChance = 9,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            owl.Localize().English("Great Horned Owl");
            owl.Localize().Korean("미국수리부엉이");
            owl.Localize().Spanish("Búho Real");

            // The owl has three drop entries. Feathers always drop, while small meat and
            // BoneFragments each use DropChance 50. BoneFragments is also this owl's taming food.
            owl.Drops["Feathers"].Amount = new CreatureManager.Range(1, 5);
            owl.Drops["Feathers"].DropChance = 100;
            owl.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(1, 2);
            owl.Drops["BirdMeatSmall_miratix"].DropChance = 50;
            owl.Drops["BoneFragments"].Amount = new CreatureManager.Range(1, 2);
            owl.Drops["BoneFragments"].DropChance = 50;

            // Biome is a flags value, so Meadows | BlackForest lets the duck spawn in either
            // biome. It is the only creature here restricted to night.
            CreatureManager.Creature duck = new("prey", "Duck_miratix","assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Night,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0,0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Meadows | Biome.BlackForest,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 2),
                CheckSpawnInterval = 600,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            duck.Localize().English("Duck");
            duck.Localize().Korean("오리");
            duck.Localize().Spanish("Pato");

            duck.Drops["Feathers"].Amount = new CreatureManager.Range(0, 2);
            duck.Drops["Feathers"].DropChance = 100;
            duck.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(0, 2);
            duck.Drops["BirdMeatSmall_miratix"].DropChance = 100;

            // The blue jay, cardinal, finch, robin and yellow finch share one spawn template and
            // differ only in biome, spawn time and CheckSpawnInterval. The jay is checked every
            // 1000 in the Meadows at any hour.
            CreatureManager.Creature jay = new("prey", "BlueJay_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Always,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Meadows,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 2),
                CheckSpawnInterval = 1000,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            jay.Localize().English("Blue Jay");
            jay.Localize().Korean("파랑어치");
            jay.Localize().Spanish("Chicharra");

            jay.Drops["Feathers"].Amount = new CreatureManager.Range(1, 2);
            jay.Drops["Feathers"].DropChance = 100;
            jay.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(1, 2);
            jay.Drops["BirdMeatSmall_miratix"].DropChance = 100;

            // The cardinal uses a shorter 600 interval than the jay and spawns only by day.
            CreatureManager.Creature cardinal = new("prey", "Cardinal_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Day,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Meadows,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 2),
                CheckSpawnInterval = 600,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            cardinal.Localize().English("Cardinal");
            cardinal.Localize().Korean("북부홍관조");
            cardinal.Localize().Spanish("Cardenal");

            cardinal.Drops["Feathers"].Amount = new CreatureManager.Range(2, 4);
            cardinal.Drops["Feathers"].DropChance = 100;
            cardinal.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(1, 2);
            // The cardinal's small meat drops with DropChance 25, the lowest meat chance among the
            // creatures.
            cardinal.Drops["BirdMeatSmall_miratix"].DropChance = 25;

            // The finch lives in the Plains in daytime. Its trophy is one of the Birdnest costs
            // above.
            CreatureManager.Creature finch = new("prey", "Finch_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Day,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Plains,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 2),
                CheckSpawnInterval = 800,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            finch.Localize().English("Finch");
            finch.Localize().Korean("방울새");
            finch.Localize().Spanish("Pinzón");

            finch.Drops["Feathers"].Amount = new CreatureManager.Range(2, 4);
            finch.Drops["Feathers"].DropChance = 100;
            finch.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(1, 2);
            finch.Drops["BirdMeatSmall_miratix"].DropChance = 100;

            // The robin's trophy feeds both the Birdhouse cost and the BirdNeckSoup recipe, so
            // renaming either prefab breaks both.
            CreatureManager.Creature robin = new("prey", "Robin_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Always,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Meadows,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 2),
                CheckSpawnInterval = 1000,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            robin.Localize().English("Robin");
            robin.Localize().Korean("울새");
            robin.Localize().Spanish("Robin");

            robin.Drops["Feathers"].Amount = new CreatureManager.Range(1, 2);
            robin.Drops["Feathers"].DropChance = 100;
            robin.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(1, 2);
            robin.Drops["BirdMeatSmall_miratix"].DropChance = 50;

            // The yellow finch is the Mountain small bird and gives the most small meat of any
            // creature, 2–4 per kill.
            CreatureManager.Creature yellowFinch = new("prey", "YellowFinch_miratix", "assets")
            {
                ConfigurationEnabled = true,
                CanSpawn = true,
                SpecificSpawnTime = CreatureManager.SpawnTime.Always,
                RequiredAltitude = new CreatureManager.Range(5, 1000),
                RequiredOceanDepth = new CreatureManager.Range(0, 0),
                RequiredGlobalKey = CreatureManager.GlobalKey.None,
                Biome = Biome.Mountain,
                SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere,
                GroupSize = new CreatureManager.Range(1, 2),
                CheckSpawnInterval = 1000,
                SpawnChance = 10,
                ForestSpawn = CreatureManager.Forest.Both,
                RequiredWeather = CreatureManager.Weather.ClearSkies | CreatureManager.Weather.MeadowsClearSkies | CreatureManager.Weather.LightRain | CreatureManager.Weather.Rain | CreatureManager.Weather.MountainSnow | CreatureManager.Weather.MountainBlizzard | CreatureManager.Weather.Fog,
                SpawnAltitude = 10,
                CanHaveStars = false,
                AttackImmediately = false,
                Maximum = 1
            };
            yellowFinch.Localize().English("Yellow Finch");
            yellowFinch.Localize().Korean("노란 핀치");
            yellowFinch.Localize().Spanish("Pinzón Amarillo");

            yellowFinch.Drops["Feathers"].Amount = new CreatureManager.Range(2, 4);
            yellowFinch.Drops["Feathers"].DropChance = 100;
            yellowFinch.Drops["BirdMeatSmall_miratix"].Amount = new CreatureManager.Range(2, 4);
            yellowFinch.Drops["BirdMeatSmall_miratix"].DropChance = 100;


            // Each feather item attaches its own drop to a creature by prefab name through
            // DropsFrom, alongside the generic "Feathers" entries set in the creature Drops
            // tables. Every creature except the duck gets a species feather.
            Item featherRobin = new("prey", "FeatherRobin_miratix", "assets");
            featherRobin.Name.English("Robin Feather");
            featherRobin.Description.English("A feather of a harmless bird");
            // Every single-source feather uses the same arguments: chance value 50 and a count of
            // 1 to 2.
            featherRobin.DropsFrom.Add("Robin_miratix", 50f, 1, 2);

            Item featherBlueJay = new("prey", "FeatherBlueJay_miratix", "assets");
            featherBlueJay.Name.English("BlueJay Feather");
            featherBlueJay.Description.English("A feather of a harmless bird");
            featherBlueJay.DropsFrom.Add("BlueJay_miratix", 50f, 1, 2);

            Item featherCardinal = new("prey", "FeatherCardinal_miratix", "assets");
            featherCardinal.Name.English("Cardinal Feather");
            featherCardinal.Description.English("A feather of a harmless bird");
            featherCardinal.DropsFrom.Add("Cardinal_miratix", 50f, 1, 2);

            Item featherFinch = new("prey", "FeatherFinch_miratix", "assets");
            featherFinch.Name.English("Finch Feather");
            featherFinch.Description.English("A feather of a harmless bird");
            featherFinch.DropsFrom.Add("Finch_miratix", 50f, 1, 2);

            Item featherYellowFinch = new("prey", "FeatherYellowFinch_miratix", "assets");
            featherYellowFinch.Name.English("YellowFinch Feather");
            featherYellowFinch.Description.English("A feather of a harmless bird");
            featherYellowFinch.DropsFrom.Add("YellowFinch_miratix", 50f, 1, 2);

            Item featherOwl = new("prey", "FeatherOwl_miratix", "assets");
            featherOwl.Name.English("Owl Feather");
            featherOwl.Description.English("A feather of a vicious bird");
            featherOwl.DropsFrom.Add("HornedOwl_miratix", 50f, 1, 2);
            // The owl feather is the only item with two sources. The giant owl gives 3–5 per drop
            // instead of 1–2.
            featherOwl.DropsFrom.Add("GiantHornedOwl_miratix", 50f, 3, 5);

            Item featherEagle = new("prey", "FeatherEagle_miratix", "assets");
            featherEagle.Name.English("Eagle Feather");
            featherEagle.Description.English("A feather of a vicious bird");
            featherEagle.DropsFrom.Add("GoldenEagle_miratix", 50f, 1, 2);

            Item featherRoc = new("prey", "FeatherRoc_miratix", "assets");
            featherRoc.Name.English("Roc Feather");
            featherRoc.Description.English("A feather of a vicious bird");
            featherRoc.DropsFrom.Add("BossEagle_miratix", 50f, 1, 2);

            Item featherTern = new("prey", "FeatherTern_miratix", "assets");
            featherTern.Name.English("Tern Feather");
            featherTern.Description.English("A feather of a seafaring bird");
            featherTern.DropsFrom.Add("ArcticTern_miratix", 50f, 1, 2);

            // The helmet is the only item here with upgrade costs. Crafting needs a workbench of
            // level 2. RequiredItems is the first-craft cost, and RequiredUpgradeItems is what
            // each quality upgrade asks for: 4 feathers and 2 trophies against 7 and 5.
            Item HelmetBlueJay = new("prey", "HelmetBlueJay_miratix", "assets");
            HelmetBlueJay.Name.English("BlueJay Helmet");
            HelmetBlueJay.Description.English("A severed head of a harmless bird used as a helmet");
            HelmetBlueJay.Crafting.Add(ItemManager.CraftingTable.Workbench, 2);
            HelmetBlueJay.RequiredItems.Add("TrophyBlueJay_miratix", 5, 0);
            HelmetBlueJay.RequiredItems.Add("FeatherBlueJay_miratix", 7, 0);
            HelmetBlueJay.RequiredUpgradeItems.Add("FeatherBlueJay_miratix", 4, 0);
            HelmetBlueJay.RequiredUpgradeItems.Add("TrophyBlueJay_miratix", 2, 0);

            // Each of the eleven creatures has exactly one trophy item, each with chance value 100
            // and a count of exactly 1. Recipes and piece costs refer to these names.
            Item TrophyTern = new("prey", "TrophyTern_miratix", "assets");
            TrophyTern.Name.English("Arctic Tern Trophy");
            TrophyTern.Description.English("A severed head of a harmless bird");
            TrophyTern.DropsFrom.Add("ArcticTern_miratix", 100f, 1, 1);

            Item TrophyBlueJay = new("prey", "TrophyBlueJay_miratix", "assets");
            TrophyBlueJay.Name.English("BlueJay Trophy");
            TrophyBlueJay.Description.English("A severed head of a harmless bird");
            TrophyBlueJay.DropsFrom.Add("BlueJay_miratix", 100f, 1, 1);

            Item TrophyRobin = new("prey", "TrophyRobin_miratix", "assets");
            TrophyRobin.Name.English("Robin Trophy");
            TrophyRobin.Description.English("A severed head of a harmless bird");
            TrophyRobin.DropsFrom.Add("Robin_miratix", 100f, 1, 1);

            Item TrophyFinch = new("prey", "TrophyFinch_miratix", "assets");
            TrophyFinch.Name.English("Finch Trophy");
            TrophyFinch.Description.English("A severed head of a harmless bird");
            TrophyFinch.DropsFrom.Add("Finch_miratix", 100f, 1, 1);

            Item TrophyYellowFinch = new("prey", "TrophyYellowFinch_miratix", "assets");
            TrophyYellowFinch.Name.English("Yellow Finch Trophy");
            TrophyYellowFinch.Description.English("A severed head of a harmless bird");
            TrophyYellowFinch.DropsFrom.Add("YellowFinch_miratix", 100f, 1, 1);

            Item TrophyDuck = new("prey", "TrophyDuck_miratix", "assets");
            TrophyDuck.Name.English("Duck Trophy");
            TrophyDuck.Description.English("A severed head of a harmless bird");
            TrophyDuck.DropsFrom.Add("Duck_miratix", 100f, 1, 1);

            Item TrophyCardinal = new("prey", "TrophyCardinal_miratix", "assets");
            TrophyCardinal.Name.English("Cardinal Trophy");
            TrophyCardinal.Description.English("A severed head of a harmless bird");
            TrophyCardinal.DropsFrom.Add("Cardinal_miratix", 100f, 1, 1);

            Item TrophyEagle = new("prey", "TrophyGoldenEagle_miratix", "assets");
            TrophyEagle.Name.English("Golden Eagle Trophy");
            TrophyEagle.Description.English("A severed head of a dangerous predator");
            TrophyEagle.DropsFrom.Add("GoldenEagle_miratix", 100f, 1, 1);

            Item TrophyOwl = new("prey", "TrophyOwl_miratix", "assets");
            TrophyOwl.Name.English("Horned Owl Trophy");
            TrophyOwl.Description.English("A severed head of a dangerous predator");
            TrophyOwl.DropsFrom.Add("HornedOwl_miratix", 100f, 1, 1);

            // Any recipe that should use this trophy must reference its prefab name,
            // "TrophyGiantOwl_miratix".
            Item TrophyGiantOwl = new("prey", "TrophyGiantOwl_miratix", "assets");
            TrophyGiantOwl.Name.English("Giant Horned Owl Trophy");
            TrophyGiantOwl.Description.English("A severed head of a massive dangerous predator");
            TrophyGiantOwl.DropsFrom.Add("GiantHornedOwl_miratix", 100f, 1, 1);

            Item TrophyRoc = new("prey", "TrophyRoc_miratix", "assets");
            TrophyRoc.Name.English("Roc Trophy");
            TrophyRoc.Description.English("A severed head of a dangerous predator");
            TrophyRoc.DropsFrom.Add("BossEagle_miratix", 100f, 1, 1);

            // The plain and cooked meats have no DropsFrom entry. Small and large meat reach
            // players only through the creature Drops tables above, which use these exact names.
            Item BirdMeatSmall = new("prey", "BirdMeatSmall_miratix","assets");
            BirdMeatSmall.Name.English("Bird Meat");
            BirdMeatSmall.Description.English("A small hunk of bird meat");

            Item BirdMeatSmallCooked = new("prey", "BirdMeatSmallCooked_miratix","assets");
            BirdMeatSmallCooked.Name.English("Cooked Bird Meat");
            BirdMeatSmallCooked.Description.English("A small cooked hunk of bird meat");

            Item BirdMeatLarge = new("prey", "BirdMeatLarge_miratix","assets");
            BirdMeatLarge.Name.English("Large Bird Meat");
            BirdMeatLarge.Description.English("A large hunk of bird meat");

            // The frozen meat drops only from the Giant Horned Owl, one or two on every kill.
            Item BirdMeatFrozen = new("prey", "BirdMeatFrozen_miratix","assets");
            BirdMeatFrozen.Name.English("Frozen Meat");
            BirdMeatFrozen.Description.English("A large hunk of frozen bird meat, try it!");
            BirdMeatFrozen.DropsFrom.Add("GiantHornedOwl_miratix", 100f, 1, 2);

            Item BirdMeatLargeCooked = new("prey", "BirdMeatLargeCooked_miratix","assets");
            BirdMeatLargeCooked.Name.English("Large Cooked Bird Meat");
            BirdMeatLargeCooked.Description.English("A large cooked hunk of bird meat");

            // The four soups and stews need a cauldron of level 1 and the two broths level 2. Each
            // recipe mixes bird parts with vanilla ingredients named by their game prefab names.
            Item BirdStew = new Item("prey", "BirdStew_miratix", "assets");
            BirdStew.Name.English("Bird meat stew");
            BirdStew.Description.English("A bowl of delicious bird stew");
            BirdStew.Crafting.Add(ItemManager.CraftingTable.Cauldron, 1);
            BirdStew.RequiredItems.Add("BirdMeatSmall_miratix", 2, 0);
            BirdStew.RequiredItems.Add("Feathers", 1, 0);
            BirdStew.RequiredItems.Add("MushroomYellow", 1, 0);


            // This stew consumes a cardinal trophy, which also counts toward the Birdhouse cost.
            Item RedStew = new Item("prey", "RedStew_miratix", "assets");
            RedStew.Name.English("Red Bird stew");
            RedStew.Description.English("A bowl of delicious bird stew");
            RedStew.Crafting.Add(ItemManager.CraftingTable.Cauldron, 1);
            RedStew.RequiredItems.Add("BirdMeatSmall_miratix", 1, 0);
            RedStew.RequiredItems.Add("TrophyCardinal_miratix", 1, 0);
            RedStew.RequiredItems.Add("Mushroom", 2, 0);
            RedStew.RequiredItems.Add("Raspberry", 2, 0);


            // This soup takes a robin trophy, a blue jay feather and the vanilla NeckTail.
            Item BirdNeckSoup = new Item("prey", "BirdNeckSoup_miratix", "assets");
            BirdNeckSoup.Name.English("Bird neck soup");
            BirdNeckSoup.Description.English("A bowl of delicious bird soup");
            BirdNeckSoup.Crafting.Add(ItemManager.CraftingTable.Cauldron, 1);
            BirdNeckSoup.RequiredItems.Add("TrophyRobin_miratix", 1, 0);
            BirdNeckSoup.RequiredItems.Add("FeatherBlueJay_miratix", 1, 0);
            BirdNeckSoup.RequiredItems.Add("NeckTail", 1, 0);

            // This broth and the owl broth below need cauldron level 2. Each consumes a predator
            // trophy together with that predator's feather.
            Item BirdMarrowBroth = new Item("prey", "BirdMarrowBroth_miratix", "assets");
            BirdMarrowBroth.Name.English("Bird marrow broth");
            BirdMarrowBroth.Description.English("Some scrumptious bird broth");
            BirdMarrowBroth.Crafting.Add(ItemManager.CraftingTable.Cauldron, 2);
            BirdMarrowBroth.RequiredItems.Add("TrophyGoldenEagle_miratix", 1, 0);
            BirdMarrowBroth.RequiredItems.Add("FeatherEagle_miratix", 1, 0);

            Item OwlBroth = new Item("prey", "OwlBroth_miratix", "assets");
            OwlBroth.Name.English("Owl broth");
            OwlBroth.Description.English("Some scrumptious bird broth");
            OwlBroth.Crafting.Add(ItemManager.CraftingTable.Cauldron, 2);
            OwlBroth.RequiredItems.Add("TrophyOwl_miratix", 1, 0);
            OwlBroth.RequiredItems.Add("FeatherOwl_miratix", 1, 0);
            OwlBroth.RequiredItems.Add("BoneFragments", 1, 0);

            // Patching runs after all content is constructed. It applies every HarmonyPatch class
            // in this assembly, including SetupLanguagePatch below.
            _harmony.PatchAll(Assembly.GetExecutingAssembly());
            // Started last, so a config reload can only fire once all entries exist.
            SetupWatcher();

        }

        /// <summary>
        /// Writes the current entry values back to the plug-in's config file when the component is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Config.Save();
        }

        /// <summary>
        /// Watches the config directory for this plug-in's .cfg file. Change, create and rename all
        /// trigger a reload, which covers editors that save by writing a new file and renaming it
        /// over the old one.
        /// </summary>
        private void SetupWatcher()
        {
            FileSystemWatcher watcher = new FileSystemWatcher(BepInEx.Paths.ConfigPath, ConfigFileName);
            watcher.Changed += ReadConfigValues;
            watcher.Created += ReadConfigValues;
            watcher.Renamed += ReadConfigValues;
            // IncludeSubdirectories also lets a file with the same name in a subfolder of the
            // config directory trigger the handler. The handler only checks the top-level path
            // before reloading.
            watcher.IncludeSubdirectories = true;
            // Routes the event callbacks through BepInEx's synchronizing object, so the reload
            // runs on the main thread rather than on the watcher's worker thread.
            watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
            watcher.EnableRaisingEvents = true;
            // Assigned only after raising is enabled. The field is what keeps the watcher alive
            // once this method returns.
            _watcher = watcher;
        }

        /// <summary>
        /// Both arguments are ignored. Any event for the watched name reloads the whole file from
        /// its fixed path.
        /// </summary>
        private void ReadConfigValues(object sender, FileSystemEventArgs e)
        {
            // A change event can arrive while the file is briefly absent, for example mid-replace.
            // In that case the reload is skipped, and the following Created or Renamed event
            // retries it.
            if (!File.Exists(ConfigFileFullPath)) return;
            try
            {
                BirdsLogger.LogDebug("ReadConfigValues called");
                // Config.Reload re-reads the file and pushes the values into the bound entries.
                // Synced entries are then handled by ServerSync.
                Config.Reload();
            }
            catch
            {
                // Any exception from the reload is caught and only logged, so a malformed file
                // leaves the previously loaded values in place.
                BirdsLogger.LogError($"There was an issue loading your {ConfigFileName}");
                BirdsLogger.LogError("Please check your config entries for spelling and format!");
            }
        }
        
        /// <summary>
        /// Patches the game's Localization.SetupLanguage. The priority of int.MaxValue − 1 places
        /// this prefix ahead of nearly all others on the same method.
        /// </summary>
        [HarmonyPatch(typeof(Localization), "SetupLanguage")]
        [HarmonyPriority(int.MaxValue - 1)]
        public static class SetupLanguagePatch
        {
            /// <summary>
            /// Returning false skips the original SetupLanguage, so this loop becomes the whole
            /// language setup.
            /// </summary>
            [HarmonyPrefix]
            public static bool Prefix(Localization __instance, string language)
            {
                // Walks every localization TextAsset in the game's settings in order and loads the
                // rows for the requested language from each one. With an empty list, nothing is
                // loaded.
                for (int index = 0; index < Localization.m_localizationSettings.Localizations.Count; ++index)
                {
                    TextAsset csvFile = Localization.m_localizationSettings.Localizations[index];
                    __instance.LoadCSV(csvFile, language);
                }
                return false;
            }
        }

        #region ConfigOptions

        /// <summary>
        /// Central helper that binds an entry and registers it with ServerSync. All synced entries
        /// must come through here so ConfigSync knows about them.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description,
            bool synchronizedSetting = true)
        {
            // Rebuilds the description with a sync marker appended and keeps the original
            // acceptable values and tags. For example, "If on, …" becomes "If on, … [Synced with
            // Server]".
            ConfigDescription extendedDescription =
                new ConfigDescription(
                    description.Description +
                    (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                    description.AcceptableValues, description.Tags);
            // Binds under the given section and key in the plug-in's Config. The passed value is
            // the default used when the file has none.
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            // Every bound entry is registered with ServerSync, even unsynced ones. The next line
            // decides whether the server's value overrides the local one.
            SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

            return configEntry;
        }

        /// <summary>
        /// String overload that wraps the text in a plain ConfigDescription with no acceptable
        /// values or tags, then defers to the helper above.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, string description,
            bool synchronizedSetting = true) =>
            config(group, name, value, new ConfigDescription(description), synchronizedSetting);

        /// <summary>
        /// Holds display hints read by name through reflection by the BepInEx Configuration
        /// Manager. UsedImplicitly marks the fields as used even though nothing here reads them. A
        /// null field leaves that hint at its default.
        /// </summary>
        private class ConfigurationManagerAttributes
        {
            [UsedImplicitly] public int? Order = null!;
            [UsedImplicitly] public bool? Browsable = null!;
            [UsedImplicitly] public string? Category = null!;
            [UsedImplicitly] public Action<ConfigEntryBase>? CustomDrawer = null!;
        }

        /// <summary>
        /// Acceptable-value descriptor for KeyboardShortcut entries. It performs no checking and
        /// exists to print the list of valid key names in the config file.
        /// </summary>
        class AcceptableShortcuts : AcceptableValueBase
        {
            public AcceptableShortcuts() : base(typeof(KeyboardShortcut))
            {
            }

            /// <summary>
            /// Returns the value unchanged, so no shortcut is ever adjusted.
            /// </summary>
            public override object Clamp(object value) => value;
            /// <summary>
            /// Accepts every value, so an invalid key name is never rejected here.
            /// </summary>
            public override bool IsValid(object value) => true;

            /// <summary>
            /// Writes every KeyCode name joined by ", " into the entry's description in the .cfg
            /// file, giving hand editors the list of valid key names.
            /// </summary>
            public override string ToDescriptionString() =>
                "# Acceptable values: " + string.Join(", ", KeyboardShortcut.AllKeyCodes);
        }

        #endregion
    }
}
