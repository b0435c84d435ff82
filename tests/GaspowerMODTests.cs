/*
 * Runs the mod the way the game would, against the stub registrator, and checks the gas generator
 * it registers. xUnit creates a new instance for each test, so each test gets its own temp mod
 * folder, which the field initializer creates and Dispose deletes with its contents. A test writes
 * translation JSON under a translations subfolder, sets the game language, then registers the mod
 * and reads the generator back by id. The constructor first clears the mod's static translation
 * state, so a file loaded by one test cannot carry over into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mafi.Base.Prototypes.Machines.PowerGenerators;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Localization;
using Xunit;

namespace GaspowerMOD.Tests
{
    // Each test plays the game: it constructs the mod on a temp mod folder and calls RegisterPrototypes.
    public class GaspowerMODTests : IDisposable
    {
        private readonly string m_folder = Directory.CreateTempSubdirectory().FullName;

        public GaspowerMODTests()
        {
            // ModTranslation keeps its state in statics and has no reset.
            Type translation = typeof(GaspowerMOD).Assembly.GetType("GaspowerMOD.ModTranslation");
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            ((Dictionary<string, string>)translation.GetField("s_translations", flags).GetValue(null)).Clear();
            translation.GetField("s_modRootPath", flags).SetValue(null, null);
            translation.GetField("s_initialized", flags).SetValue(null, false);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private void WriteTranslation(string fileName, string json)
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "translations"));
            File.WriteAllText(Path.Combine(m_folder, "translations", fileName), json);
        }

        private static ElectricityGeneratorFromProductProto Register(GaspowerMOD mod)
        {
            ProtoRegistrator registrator = new ProtoRegistrator();
            mod.RegisterPrototypes(registrator);
            return registrator.PrototypesDb.GetOrThrow<ElectricityGeneratorFromProductProto>(new Proto.ID("GasPower_GasGenerator"));
        }

        [Fact]
        public void RegistersGeneratorNamedInGameLanguage()
        {
            WriteTranslation("de.json", "{\"version\": 2, \"Gas generator\": \"Gasgenerator\", \"Burns fuel gas to generate"
                + " electricity. Outputs clean water. No pollution.\": \"Verbrennt \\\"Brenngas\\\" f\\u00fcr Strom\\\\netz.\"}");
            // The file is de.json while the culture is de-DE, so the lookup has to reach the file
            // through the language part of the culture.
            LocalizationManager.CurrentLangInfo = new LangInfo("de-DE");

            ElectricityGeneratorFromProductProto proto = Register(new GaspowerMOD(new ModManifest(m_folder)));

            Assert.Equal(("GasPower_GasGenerator__name", "Gasgenerator"), (proto.Strings.Name.Id, proto.Strings.Name.Text));
            Assert.Equal(("GasPower_GasGenerator__desc", "Verbrennt \"Brenngas\" für Strom\\netz."), (proto.Strings.Description.Id, proto.Strings.Description.Text));
            Assert.Equal((5000, 20), (proto.OutputPower.Kw, proto.CycleDuration.Seconds));
            Assert.Equal(("FuelGas", 6), (proto.FuelInput.Product.Id.Value, proto.FuelInput.Quantity));
            Assert.Equal(("Water", 8), (proto.Output.Product.Id.Value, proto.Output.Quantity));
            Assert.Equal("Power_General", proto.Graphics.Categories.Single().Id.Value);
        }

        [Fact]
        public void KeepsEnglishUntilEnJsonAppears()
        {
            // No fr.json exists, so the English text stays. Once en.json is written, the same mod
            // instance must pick it up on its next registration.
            LocalizationManager.CurrentLangInfo = new LangInfo("fr-FR");
            GaspowerMOD mod = new GaspowerMOD(new ModManifest(m_folder));
            Assert.Equal("Gas generator", Register(mod).Strings.Name.Text);

            WriteTranslation("en.json", "{\"Gas generator\": \"Gas turbine\"}");
            Assert.Equal("Gas turbine", Register(mod).Strings.Name.Text);
        }
    }
}
