/*
 * Defines and registers a gas-burning power generator prototype. RegisterData looks up the
 * electricity, fuel gas and water products, parses an eight-column layout and builds the entity
 * costs. It passes these, with a translated name and description, into an
 * ElectricityGeneratorFromProductProto. It then adds the prototype to the database and logs it.
 */
using Mafi;
using Mafi.Base;
using Mafi.Base.Prototypes.Machines.PowerGenerators;
using Mafi.Collections.ImmutableCollections;
using Mafi.Core;
using Mafi.Core.Entities;
using Mafi.Core.Entities.Animations;
using Mafi.Core.Entities.Static;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Products;

namespace GaspowerMOD
{
    /// <summary>
    /// Registered through registrator.RegisterData from the mod's RegisterPrototypes, which then
    /// calls RegisterData.
    /// </summary>
    internal class GasGeneratorData : IModData
    {
        public void RegisterData(ProtoRegistrator registrator)
        {
            // The three products are fetched first because the prototype below takes them as its
            // input, output and produced product.
            ProductProto electricity = registrator.PrototypesDb.GetOrThrow<ProductProto>(IdsCore.Products.Electricity);
            FluidProductProto fuelGas = registrator.PrototypesDb.GetOrThrow<FluidProductProto>(Ids.Products.FuelGas);
            ProductProto water = registrator.PrototypesDb.GetOrThrow<ProductProto>(Ids.Products.Water);

            // The id's Value prefixes the translation keys, so the name key becomes
            // GasPower_GasGenerator__name and the description key GasPower_GasGenerator__desc.
            StaticEntityProto.ID gasGeneratorId = new StaticEntityProto.ID("GasPower_GasGenerator");

            EntityLayout layout = registrator.LayoutParser.ParseLayoutOrThrow(new string[]
            {
                "[3][3][3][3][4][4][4][4]",
                "[3][3][3][3][4][4][4][4]",
                "[3][3][3][3][4][4][4][4]",
                "F@^               v@S   "
            });

            // The builder chain is cast to EntityCostsTpl so MapToEntityCosts can resolve the
            // listed product, worker and maintenance amounts through the registrator.
            EntityCosts costs = ((EntityCostsTpl)new EntityCostsTpl.Builder()
                .CP3(40)
                .Electronics(60)
                .Workers(2)
                .MaintenanceT1(8))
                .MapToEntityCosts(registrator);

            // Takes 6 fuel gas as input, 8 water as output, electricity as the product, a 5000 kW
            // power value and a 20-second duration. ModTranslation.Str uses the English text as
            // the lookup key and returns it unchanged when no translation is loaded.
            var prototype = new ElectricityGeneratorFromProductProto(
                gasGeneratorId,
                new Proto.Str(
                    ModTranslation.Str(gasGeneratorId.Value + "__name", "Gas generator", ""),
                    ModTranslation.Str(gasGeneratorId.Value + "__desc", "Burns fuel gas to generate electricity. Outputs clean water. No pollution.", "")
                ),
                layout,
                costs,
                5000.Kw(),
                10,
                fuelGas.WithQuantity(6), // 6 fuel gas per cycle
                water.WithQuantity(8),
                electricity,
                4,
                20.Seconds(),
                DestroyReason.UsedAsFuel,
                ImmutableArray.Create(
                    AnimationParams.Loop(150.Percent())
                ),
                new ElectricityGeneratorFromProductProto.Gfx(
                    "Assets/Diesel_power_generation/GameObject.prefab",
                    ImmutableArray<ParticlesParams>.Empty,
                    "Assets/Base/Machines/PowerPlant/CombustionEngine/CombustionEngine_Sound.prefab",
                    registrator.GetCategoriesProtos(Ids.ToolbarCategories.Power_General),
                    "Assets/Diesel_power_generation/Gaspower.png")
            );

            registrator.PrototypesDb.Add(prototype);

            // The message spells out the id, power and quantities as literal text, so it has to be
            // edited by hand whenever those arguments change.
            Log.Info("[GaspowerMOD] Gas generator registered: id=GasPower_GasGenerator, power=5000kW, input=FuelGas(6), output=Water(8)");
        }
    }
}
