// Stand-in for StatusEffectManager, a library that loads custom status effects from an asset
// bundle into the game. The game is not here: it keeps each effect's names, in RegisteredEffects,
// and loads nothing.
using System.Collections.Generic;

namespace StatusEffectManager
{
    public class CustomSE
    {
        public static readonly List<CustomSE> RegisteredEffects = new();

        public CustomSE(string assetBundleFileName, string customEffectName, string folderName)
        {
            AssetBundle = assetBundleFileName;
            Name = customEffectName;
            Folder = folderName;
            RegisteredEffects.Add(this);
        }

        public readonly string AssetBundle;
        public readonly string Name;
        public readonly string Folder;
    }
}
