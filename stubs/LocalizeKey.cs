// Stand-in shared by the ItemManager, PieceManager and CreatureManager stand-ins: a name or
// description in several languages, which the real libraries hand to the game's Localization.
using System.Collections.Generic;

public class LocalizeKey
{
    // Language name to text.
    public readonly Dictionary<string, string> Texts = new();

    public LocalizeKey English(string text) => Set("English", text);

    public LocalizeKey Korean(string text) => Set("Korean", text);

    public LocalizeKey Spanish(string text) => Set("Spanish", text);

    private LocalizeKey Set(string language, string text)
    {
        Texts[language] = text;
        return this;
    }
}
