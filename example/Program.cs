// Plays the game's part: loads the mod from its folder in the given language and shows what it registered.
using System;
using System.Linq;
using Mafi.Base.Prototypes.Machines.PowerGenerators;
using Mafi.Core.Entities;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Localization;

// The first argument picks the game language, en-US by default; it must be set before
// RegisterPrototypes so the generator's name and description come out in that language.
LocalizationManager.CurrentLangInfo = new LangInfo(args.Length > 0 ? args[0] : "en-US");
// The second argument is the mod's root folder, where the mod looks for its translations; by
// default it is the folder the program runs from.
GaspowerMOD.GaspowerMOD mod = new GaspowerMOD.GaspowerMOD(new ModManifest(args.Length > 1 ? args[1] : AppContext.BaseDirectory));
ProtoRegistrator registrator = new ProtoRegistrator();
mod.RegisterPrototypes(registrator);

// GetOrThrow throws KeyNotFoundException if nothing was registered under this id, or if what was
// registered is not a generator proto.
ElectricityGeneratorFromProductProto proto = registrator.PrototypesDb.GetOrThrow<ElectricityGeneratorFromProductProto>(new Proto.ID("GasPower_GasGenerator"));
EntityCosts costs = proto.Costs;
Console.WriteLine($"Name: {proto.Strings.Name.Text}");
Console.WriteLine($"Description: {proto.Strings.Description.Text}");
Console.WriteLine($"Power: {proto.OutputPower.Kw} kW");
Console.WriteLine($"Fuel input: {proto.FuelInput.Quantity} {proto.FuelInput.Product.Id.Value}");
Console.WriteLine($"Output: {proto.Output.Quantity} {proto.Output.Product.Id.Value}");
Console.WriteLine($"Cycle: {proto.CycleDuration.Seconds} s");
// Ports holds the raw three-character port cells from the layout rows, in row order.
Console.WriteLine($"Footprint: {proto.Layout.Width} x {proto.Layout.Depth} tiles, ports {string.Join(" ", proto.Layout.Ports)}");
Console.WriteLine($"Costs: CP3 {costs.CP3}, Electronics {costs.Electronics}, Workers {costs.Workers}, MaintenanceT1 {costs.MaintenanceT1}");
Console.WriteLine($"Toolbar category: {string.Join(", ", proto.Graphics.Categories.Select(c => c.Id.Value))}");
