// Plays the part of BepInEx and the game, which do not run here: it hands the game's CSV files to
// Localization, loads the plug-in as BepInEx does, sets up a language, prints what the plug-in
// registered, and destroys the plug-in when asked to quit.
// Usage: dotnet run --project example -- [language] [csv files...]
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Birds;
using CreatureManager;
using ItemManager;
using PieceManager;
using StatusEffectManager;
using UnityEngine;

string language = args.Length > 0 ? args[0] : "English";
foreach (string file in args.Skip(1))
{
    Localization.m_localizationSettings.Localizations.Add(new TextAsset(File.ReadAllText(file)) { name = file });
}

BirdsPlugin plugin = new GameObject("BepInEx_Manager").AddComponent<BirdsPlugin>();

// The plug-in's patch replaces this method and loads every CSV file in the settings.
Localization.instance.SetupLanguage(language);

// Fields included and enums by name, one line a list.
JsonSerializerOptions json = new()
{
    IncludeFields = true,
    Converters = { new JsonStringEnumConverter() },
    // Keeps the names in Korean and Spanish readable.
    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
};
Print("Translations", Localization.instance.m_translations);
Print("Pieces", BuildPiece.RegisteredPieces);
Print("Status effects", CustomSE.RegisteredEffects);
Print("Prefabs", PrefabManager.RegisteredPrefabs);
Print("Creatures", Creature.RegisteredCreatures);
Print("Items", Item.RegisteredItems);

Console.WriteLine("Press Enter to quit. Hand edits of BepInEx/config/cytelor.Birds.cfg are reloaded meanwhile.");
Console.ReadLine();
// OnDestroy saves the config, as it does when the game quits.
UnityEngine.Object.Destroy(plugin);

void Print(string title, object registered) =>
    Console.WriteLine($"{title}: {JsonSerializer.Serialize(registered, json)}");
