// Plain stand-in for the game's Mafi API: only the members GaspowerMOD calls, for running and testing here.
using System;
using System.Collections;
using System.Collections.Generic;
using Mafi.Base;
using Mafi.Collections;
using Mafi.Collections.ImmutableCollections;
using Mafi.Core.Entities;
using Mafi.Core.Entities.Animations;
using Mafi.Core.Entities.Static;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi
{
    public static class Log
    {
        public static void Info(string message) => Console.WriteLine(message);
        public static void Warning(string message) => Console.WriteLine(message);
    }

    public struct VersionSlim
    {
    }

    public struct Electricity
    {
        public Electricity(int kw) => Kw = kw;
        public int Kw { get; }
    }

    public struct Percent
    {
        public Percent(int value) => Value = value;
        public int Value { get; }
    }

    public struct Duration
    {
        public Duration(int seconds) => Seconds = seconds;
        public int Seconds { get; }
    }

    public static class NumberExtensions
    {
        public static Electricity Kw(this int kw) => new Electricity(kw);
        public static Percent Percent(this int value) => new Percent(value);
        public static Duration Seconds(this int seconds) => new Duration(seconds);
    }
}

namespace Mafi.Collections
{
    public class Dict<TKey, TValue>
    {
    }
}

namespace Mafi.Collections.ImmutableCollections
{
    public sealed class ImmutableArray<T> : IEnumerable<T>
    {
        public static readonly ImmutableArray<T> Empty = new ImmutableArray<T>(new T[0]);
        private readonly T[] m_items;

        internal ImmutableArray(T[] items) => m_items = items;
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)m_items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class ImmutableArray
    {
        public static ImmutableArray<T> Create<T>(params T[] items) => new ImmutableArray<T>(items);
    }
}

namespace Mafi.Localization
{
    public sealed class LangInfo
    {
        public LangInfo(string cultureInfoId) => CultureInfoId = cultureInfoId;
        public string CultureInfoId { get; }
    }

    public struct LocStr
    {
        public LocStr(string id, string text)
        {
            Id = id;
            Text = text;
        }

        public string Id { get; }
        public string Text { get; }
    }

    public static class LocalizationManager
    {
        // The game's language; the host sets it.
        public static LangInfo CurrentLangInfo { get; set; } = new LangInfo("en-US");

        /// <summary>
        /// In this stub the call hands back the given text under the id with no lookup, and it
        /// ignores the comment and both flags. So any translated text seen here comes from the mod
        /// itself, while the game looks the id up for the current language.
        /// </summary>
        public static LocStr GetLocalizedString0Arg(string id, string text, string comment, bool unused1, bool unused2)
            => new LocStr(id, text);
    }
}

namespace Mafi.Core
{
    public static class IdsCore
    {
        public static class Products
        {
            public static readonly Proto.ID Electricity = new Proto.ID("Electricity");
        }
    }
}

namespace Mafi.Core.Prototypes
{
    public abstract class Proto
    {
        protected Proto(ID id, Str strings)
        {
            Id = id;
            Strings = strings;
        }

        public ID Id { get; }
        public Str Strings { get; }

        public struct ID
        {
            public ID(string value) => Value = value;
            public string Value { get; }
        }

        public struct Str
        {
            public Str(LocStr name, LocStr description)
            {
                Name = name;
                Description = description;
            }

            public LocStr Name { get; }
            public LocStr Description { get; }
        }
    }

    public class ToolbarCategoryProto : Proto
    {
        public ToolbarCategoryProto(ID id) : base(id, default(Str))
        {
        }
    }

    public class ProtosDb
    {
        private readonly Dictionary<string, Proto> m_protos = new Dictionary<string, Proto>();

        // Throws when the id is already registered.
        public void Add(Proto proto) => m_protos.Add(proto.Id.Value, proto);

        public T GetOrThrow<T>(Proto.ID id) where T : Proto
        {
            if (m_protos.TryGetValue(id.Value, out Proto proto) && proto is T typed)
            {
                return typed;
            }
            throw new KeyNotFoundException("No " + typeof(T).Name + " with id " + id.Value);
        }
    }
}

namespace Mafi.Core.Products
{
    public class ProductProto : Proto
    {
        public ProductProto(ID id) : base(id, default(Str))
        {
        }

        public ProductQuantity WithQuantity(int quantity) => new ProductQuantity(this, quantity);
    }

    public class FluidProductProto : ProductProto
    {
        public FluidProductProto(ID id) : base(id)
        {
        }
    }

    public struct ProductQuantity
    {
        public ProductQuantity(ProductProto product, int quantity)
        {
            Product = product;
            Quantity = quantity;
        }

        public ProductProto Product { get; }
        public int Quantity { get; }
    }
}

namespace Mafi.Core.Entities
{
    public enum DestroyReason
    {
        UsedAsFuel
    }

    public sealed class EntityCosts
    {
        public int CP3 { get; internal set; }
        public int Electronics { get; internal set; }
        public int Workers { get; internal set; }
        public int MaintenanceT1 { get; internal set; }
    }

    public sealed class EntityCostsTpl
    {
        private readonly EntityCosts m_costs;

        private EntityCostsTpl(EntityCosts costs) => m_costs = costs;
        public EntityCosts MapToEntityCosts(ProtoRegistrator registrator) => m_costs;

        public sealed class Builder
        {
            private readonly EntityCosts m_costs = new EntityCosts();

            public Builder CP3(int quantity)
            {
                m_costs.CP3 = quantity;
                return this;
            }

            public Builder Electronics(int quantity)
            {
                m_costs.Electronics = quantity;
                return this;
            }

            public Builder Workers(int count)
            {
                m_costs.Workers = count;
                return this;
            }

            public Builder MaintenanceT1(int quantity)
            {
                m_costs.MaintenanceT1 = quantity;
                return this;
            }

            public static explicit operator EntityCostsTpl(Builder builder) => new EntityCostsTpl(builder.m_costs);
        }
    }
}

namespace Mafi.Core.Entities.Animations
{
    public sealed class AnimationParams
    {
        public static AnimationParams Loop(Percent speed) => new AnimationParams();
    }

    public sealed class ParticlesParams
    {
    }
}

namespace Mafi.Core.Entities.Static
{
    public class StaticEntityProto : Proto
    {
        public StaticEntityProto(ID id, Str strings, EntityLayout layout, EntityCosts costs) : base(id, strings)
        {
            Layout = layout;
            Costs = costs;
        }

        public EntityLayout Layout { get; }
        public EntityCosts Costs { get; }
    }
}

namespace Mafi.Core.Entities.Static.Layout
{
    public sealed class EntityLayout
    {
        public int Width { get; internal set; }
        public int Depth { get; internal set; }
        public List<string> Ports { get; } = new List<string>();
    }

    public sealed class LayoutParser
    {
        // Rows are read in three-character cells: "[n]" is a tile of height n, a blank cell is
        // empty, and any other cell is a port.
        public EntityLayout ParseLayoutOrThrow(string[] rows)
        {
            EntityLayout layout = new EntityLayout();
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length / 3; x++)
                {
                    string cell = rows[y].Substring(x * 3, 3);
                    if (cell.Trim().Length == 0)
                    {
                        continue;
                    }
                    if (cell[0] != '[')
                    {
                        layout.Ports.Add(cell);
                        continue;
                    }
                    if (!char.IsDigit(cell[1]) || cell[2] != ']')
                    {
                        throw new FormatException("Invalid layout cell '" + cell + "'");
                    }
                    layout.Width = Math.Max(layout.Width, x + 1);
                    layout.Depth = Math.Max(layout.Depth, y + 1);
                }
            }
            return layout;
        }
    }
}

namespace Mafi.Core.Mods
{
    public sealed class ModManifest
    {
        public ModManifest(string rootDirectoryPath) => RootDirectoryPath = rootDirectoryPath;
        public string RootDirectoryPath { get; }
    }

    public abstract class DataOnlyMod
    {
        protected DataOnlyMod(ModManifest manifest) => Manifest = manifest;
        public ModManifest Manifest { get; }
        public abstract void RegisterPrototypes(ProtoRegistrator registrator);
        public abstract void MigrateJsonConfig(VersionSlim savedVersion, Dict<string, object> savedValues);
    }

    public interface IModData
    {
        void RegisterData(ProtoRegistrator registrator);
    }

    public class ProtoRegistrator
    {
        public ProtoRegistrator()
        {
            // The game registers its own protos before any mod.
            PrototypesDb.Add(new ProductProto(IdsCore.Products.Electricity));
            PrototypesDb.Add(new FluidProductProto(Ids.Products.FuelGas));
            PrototypesDb.Add(new FluidProductProto(Ids.Products.Water));
            PrototypesDb.Add(new ToolbarCategoryProto(Ids.ToolbarCategories.Power_General));
        }

        public ProtosDb PrototypesDb { get; } = new ProtosDb();
        public LayoutParser LayoutParser { get; } = new LayoutParser();

        public void RegisterData<T>() where T : IModData, new() => new T().RegisterData(this);

        public ImmutableArray<ToolbarCategoryProto> GetCategoriesProtos(params Proto.ID[] ids)
            => ImmutableArray.Create(Array.ConvertAll(ids, id => PrototypesDb.GetOrThrow<ToolbarCategoryProto>(id)));
    }
}

namespace Mafi.Base
{
    public static class Ids
    {
        public static class Products
        {
            public static readonly Proto.ID FuelGas = new Proto.ID("FuelGas");
            public static readonly Proto.ID Water = new Proto.ID("Water");
        }

        public static class ToolbarCategories
        {
            public static readonly Proto.ID Power_General = new Proto.ID("Power_General");
        }
    }
}

namespace Mafi.Base.Prototypes.Machines.PowerGenerators
{
    public class ElectricityGeneratorFromProductProto : StaticEntityProto
    {
        public ElectricityGeneratorFromProductProto(ID id, Str strings, EntityLayout layout, EntityCosts costs,
            Electricity outputPower, int unused1, ProductQuantity fuelInput, ProductQuantity output,
            ProductProto electricityProduct, int unused2, Duration cycleDuration, DestroyReason destroyReason,
            ImmutableArray<AnimationParams> animations, Gfx graphics) : base(id, strings, layout, costs)
        {
            OutputPower = outputPower;
            FuelInput = fuelInput;
            Output = output;
            CycleDuration = cycleDuration;
            Graphics = graphics;
        }

        public Electricity OutputPower { get; }
        public ProductQuantity FuelInput { get; }
        public ProductQuantity Output { get; }
        public Duration CycleDuration { get; }
        public Gfx Graphics { get; }

        public sealed class Gfx
        {
            public Gfx(string prefabPath, ImmutableArray<ParticlesParams> particles, string soundPrefabPath,
                ImmutableArray<ToolbarCategoryProto> categories, string iconPath)
            {
                Categories = categories;
            }

            public ImmutableArray<ToolbarCategoryProto> Categories { get; }
        }
    }
}
