using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SqlAdapter
{
    /// <summary>
    /// The static items data (Data/Items.json beside the client) and the rules on item groups.
    /// </summary>
    public static class StaticValues
    {
        private static List<Item> _items;

        private static List<Item> Items
        {
            get
            {
                if (_items == null)
                {
                    var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Items.json");
                    _items = JsonConvert.DeserializeObject<List<Item>>(File.ReadAllText(path));
                }
                return _items;
            }
        }

        /// <summary>
        /// The static item of that name, or null. A skill is also found by its name cut at '#'
        /// ("Drones" finds "Drones#skills#"), the name the skill info tabs and the user skills use.
        /// </summary>
        public static Item GetItemFromStaticData(string name)
        {
            var found = Items.FirstOrDefault(item => item.Name == name);
            if (found == null && name != null)
            {
                var skillName = name.Split('#')[0];
                found = Items.FirstOrDefault(item => item.ItemSkill != null && item.Name.Split('#')[0] == skillName);
            }
            return found;
        }

        private static readonly ItemGroupEnum[] ExternalGroups =
        {
            ItemGroupEnum.LaserWeapon, ItemGroupEnum.MinerLaser, ItemGroupEnum.SupportShieldRecharger,
            ItemGroupEnum.TractorBeam, ItemGroupEnum.ShieldDisruptor, ItemGroupEnum.RocketLauncher,
            ItemGroupEnum.DeviceLauncher
        };

        private static readonly ItemGroupEnum[] InternalGroups =
        {
            ItemGroupEnum.Drive, ItemGroupEnum.LifeSupportSystem, ItemGroupEnum.Armor, ItemGroupEnum.Sensor,
            ItemGroupEnum.CPU, ItemGroupEnum.CargoSlot, ItemGroupEnum.EnergyGenerator, ItemGroupEnum.FuelTank,
            ItemGroupEnum.ShieldGenerator, ItemGroupEnum.ShieldRecharger, ItemGroupEnum.Capacitor,
            ItemGroupEnum.RigSlot, ItemGroupEnum.WreckAnalyzer, ItemGroupEnum.AsteroidScanner, ItemGroupEnum.Cabin,
            ItemGroupEnum.DataReader, ItemGroupEnum.HeatTrap, ItemGroupEnum.DronesController
        };

        private static readonly ItemGroupEnum[] ActiveGroups =
        {
            ItemGroupEnum.LaserWeapon, ItemGroupEnum.MinerLaser, ItemGroupEnum.SupportShieldRecharger,
            ItemGroupEnum.TractorBeam, ItemGroupEnum.ShieldDisruptor, ItemGroupEnum.RocketLauncher,
            ItemGroupEnum.DeviceLauncher, ItemGroupEnum.ShieldRecharger, ItemGroupEnum.WreckAnalyzer,
            ItemGroupEnum.AsteroidScanner, ItemGroupEnum.DataReader, ItemGroupEnum.HeatTrap
        };

        /// <summary>
        /// Equipment fitted outside the hull, in a turret slot.
        /// </summary>
        public static bool IsExternalEquipment(this ItemGroupEnum group)
        {
            return ExternalGroups.Contains(group);
        }

        /// <summary>
        /// Equipment fitted inside the hull.
        /// </summary>
        public static bool IsInternalEquipment(this ItemGroupEnum group)
        {
            return InternalGroups.Contains(group);
        }

        /// <summary>
        /// Equipment that the pilot switches on and off.
        /// </summary>
        public static bool IsModuleForActive(this ItemGroupEnum group)
        {
            return ActiveGroups.Contains(group);
        }

        /// <summary>
        /// What an active module does to its target; Empty for a module that needs no target.
        /// </summary>
        public static ModuleTargetingTypeEnum GetTargetingTypeByEquipmentName(ItemGroupEnum group)
        {
            switch (group)
            {
                case ItemGroupEnum.LaserWeapon:
                case ItemGroupEnum.MinerLaser:
                case ItemGroupEnum.TractorBeam:
                case ItemGroupEnum.ShieldDisruptor:
                case ItemGroupEnum.RocketLauncher:
                case ItemGroupEnum.AsteroidScanner:
                case ItemGroupEnum.WreckAnalyzer:
                case ItemGroupEnum.DataReader:
                    return ModuleTargetingTypeEnum.DamageToTarget;
                case ItemGroupEnum.SupportShieldRecharger:
                    return ModuleTargetingTypeEnum.SupportToTarget;
                default:
                    return ModuleTargetingTypeEnum.Empty;
            }
        }

        /// <summary>
        /// Whether a module of the group may start work on an object of that type.
        /// </summary>
        public static bool CheckIsAvailableForStartWorkByTargetType(SpaceObjectType objectType, ItemGroupEnum group)
        {
            switch (group)
            {
                case ItemGroupEnum.LaserWeapon:
                case ItemGroupEnum.RocketLauncher:
                case ItemGroupEnum.ShieldDisruptor:
                    return objectType == SpaceObjectType.PlayerShip || objectType == SpaceObjectType.MobShip || objectType == SpaceObjectType.Drone;
                case ItemGroupEnum.SupportShieldRecharger:
                case ItemGroupEnum.DataReader:
                    return objectType == SpaceObjectType.PlayerShip || objectType == SpaceObjectType.MobShip;
                case ItemGroupEnum.MinerLaser:
                case ItemGroupEnum.AsteroidScanner:
                    return objectType == SpaceObjectType.Asteroid;
                case ItemGroupEnum.TractorBeam:
                    return objectType == SpaceObjectType.Wreck || objectType == SpaceObjectType.Container;
                case ItemGroupEnum.WreckAnalyzer:
                    return objectType == SpaceObjectType.Wreck;
                default:
                    return GetTargetingTypeByEquipmentName(group) == ModuleTargetingTypeEnum.Empty;
            }
        }

        /// <summary>
        /// Seconds one run of an active module lasts.
        /// </summary>
        public const double ModuleWorkSeconds = 5d;

        /// <summary>
        /// When a module started at lastUpdate finishes its run.
        /// </summary>
        public static DateTime GetModuleOnFinishTime(DateTime lastUpdate)
        {
            return lastUpdate.AddSeconds(ModuleWorkSeconds);
        }

        private static float SumCapacity(List<ShipEquipment> equipment, ItemGroupEnum group)
        {
            return (float)equipment.Where(e => e.Item != null && e.Item.Group == group && e.Item.ItemEquipment != null)
                .Sum(e => e.Item.ItemEquipment.Capacity);
        }

        public static float GetMaxShield(List<ShipEquipment> equipment)
        {
            return SumCapacity(equipment, ItemGroupEnum.ShieldGenerator);
        }

        public static float GetMaxEnergy(List<ShipEquipment> equipment)
        {
            return SumCapacity(equipment, ItemGroupEnum.Capacitor);
        }

        public static float GetMaxFuel(List<ShipEquipment> equipment)
        {
            return SumCapacity(equipment, ItemGroupEnum.FuelTank);
        }

        /// <summary>
        /// The ship type's own armor plus the fitted armor plates.
        /// </summary>
        public static float GetMaxArmor(string shipType, List<ShipEquipment> equipment)
        {
            var ship = GetItemFromStaticData(shipType);
            var hull = ship != null && ship.ItemShipValue != null ? ship.ItemShipValue.Armor : 0f;
            return hull + SumCapacity(equipment, ItemGroupEnum.Armor);
        }

        public static double GetMaxCargoSpace(List<ShipEquipment> equipment)
        {
            return SumCapacity(equipment, ItemGroupEnum.CargoSlot);
        }

        public static int GetTotalCountOfCabin(List<ShipEquipment> equipment)
        {
            return (int)SumCapacity(equipment, ItemGroupEnum.Cabin);
        }

        /// <summary>
        /// The free cargo volume: the cargo space less count times unit volume of every stack.
        /// </summary>
        public static double GetEmptyCargoSpace(List<ShipEquipment> equipment, List<int> counts, List<double> unitVolumes)
        {
            double used = 0;
            for (int i = 0; i < counts.Count; i++)
            {
                used += counts[i] * unitVolumes[i];
            }
            return GetMaxCargoSpace(equipment) - used;
        }
    }
}
