// Stand-in for two classes of the game itself, which is not on this machine and is not rebuilt:
// Heightmap's biome flags, and Localization, which loads the game's CSV translation files.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Heightmap
{
    // One bit a biome, so that a spawn rule can name several.
    [Flags]
    public enum Biome
    {
        None = 0,
        Meadows = 1,
        BlackForest = 2,
        Mountain = 4,
        Plains = 8,
        DeepNorth = 16,
        Ocean = 32
    }
}

public class Localization
{
    public static readonly Localization instance = new();

    public static readonly LocalizationSettings m_localizationSettings = new();

    // Each key's text in the language that was loaded last.
    public readonly Dictionary<string, string> m_translations = new();

    /// <summary>
    /// Reads one CSV file: a header row "Key,language,language...", then a row a key. Keeps each
    /// key's text in the column of the language asked for; a file without that column adds
    /// nothing.
    /// </summary>
    public void LoadCSV(TextAsset file, string language)
    {
        string[] rows = file.text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (rows.Length == 0)
        {
            return;
        }

        int column = Array.IndexOf(rows[0].Split(','), language);
        if (column < 1)
        {
            return;
        }

        foreach (string row in rows[1..])
        {
            string[] cells = row.Split(',');
            if (cells.Length > column)
            {
                m_translations[cells[0]] = cells[column];
            }
        }
    }

    /// <summary>
    /// The game's own setup, which the plug-in's Harmony prefix replaces. It loads nothing
    /// itself, so what loads the CSV files is the patch. Not inlined, so that no caller's
    /// compiled code steps past the patch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupLanguage(string language)
    {
        Console.WriteLine($"Localization.SetupLanguage({language}) ran without the plug-in's patch");
    }
}

public class LocalizationSettings
{
    // The game's CSV translation files.
    public readonly List<TextAsset> Localizations = new();
}
