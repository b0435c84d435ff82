/*
 * Mod entry point: the constructor points ModTranslation at the manifest root and loads
 * translations. RegisterPrototypes then registers GasGeneratorData, whose display strings are
 * translated through ModTranslation.
 */
using Mafi;
using Mafi.Collections;
using Mafi.Core.Mods;

namespace GaspowerMOD
{
    public sealed class GaspowerMOD : DataOnlyMod
    {
        public GaspowerMOD(ModManifest manifest) : base(manifest)
        {
            ModTranslation.SetModRootPath(manifest.RootDirectoryPath);
            ModTranslation.Initialize();
            Log.Info("[GaspowerMOD] Mod constructed");
        }

        public override void RegisterPrototypes(ProtoRegistrator registrator)
        {
            // Retries loading if the constructor found no translation file; once loaded, it
            // returns immediately.
            ModTranslation.Initialize(Manifest.RootDirectoryPath);
            Log.Info("[GaspowerMOD] Registering prototypes");
            registrator.RegisterData<GasGeneratorData>();
        }

        public override void MigrateJsonConfig(VersionSlim savedVersion, Dict<string, object> savedValues)
        {
        }
    }
}
