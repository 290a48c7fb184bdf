/*
 * Checks the item rules that the client reads from its static item data: which active modules can
 * start on which kind of selected object, the ship maxima that the fitted equipment adds, skill
 * checks, drone groups and target texts, and a few geometry helpers. The constructor sets the
 * space state and a current character, because the ship and function logic read them statically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class ItemRulesTests
    {
        public ItemRulesTests()
        {
            EngineLoop.Reset();
            MainController.GameState = GameStateEnum.GameOnSpace;
            MainDataModel.CurrentCharacter = new Character { Name = "pilot" };
        }

        /// <summary>
        /// Turns item names into fitted equipment by looking each name up in the static data.
        /// </summary>
        private static List<ShipEquipment> Fit(params string[] names)
        {
            return names.Select(name => new ShipEquipment { Item = StaticValues.GetItemFromStaticData(name) }).ToList();
        }

        [Fact]
        public void ActiveModulesStartOnlyOnTheObjectTypesTheyWorkOn()
        {
            var ship = new Ship { ShipType = "Shuttle", UserShipEquipment = Fit("Armor1", "LaserWeapon1", "MinerLaser1", "AsteroidScanner1", "ShieldRecharger1") };
            MainDataModel.PlayerShip = new ShipBasic(ship, MainDataModel.CurrentCharacter);
            SpaceFunctionUILogic.UpdateStatic();

            // Armor1 is not active equipment, so only the other four items are listed, in their
            // fitted order, at indices 0 to 3.
            Assert.Equal(new[] { "LaserWeapon1", "MinerLaser1", "AsteroidScanner1", "ShieldRecharger1" }, SpaceFunctionUILogic.EquipmentForActive.Select(e => e.Item.Name));

            var startable = new List<string>();
            foreach (var selected in new BasicSpaceObject[] { Scene.Add<AsteroidLogic>("A", null, false), Scene.Add<WreckLogic>("W", null, false), Scene.Add<StationLogic>("S", null, false) })
            {
                MainPlayerController.CurrentSelectedSpaceObject = selected;
                // For each selected object, the indices that can start are joined into a string.
                // On an asteroid, indices 1 to 3 can start, giving "123". On a wreck and on a
                // station only the shield recharger can, giving "3".
                startable.Add(string.Concat(Enumerable.Range(0, 4).Where(i => SpaceFunctionUILogic.FunctionIsAvailable(FunctionTypeEnum.ModuleStartWork, i))));
            }

            Assert.Equal(new[] { "123", "3", "3" }, startable);

            // A module that is already running can no longer start, but it can stop.
            SpaceFunctionUILogic.EquipmentForActive[3].IsActiveNow = true;

            Assert.False(SpaceFunctionUILogic.FunctionIsAvailable(FunctionTypeEnum.ModuleStartWork, 3));
            Assert.True(SpaceFunctionUILogic.FunctionIsAvailable(FunctionTypeEnum.ModuleStopWork, 3));
        }

        [Fact]
        public void MaximaCargoAndCabinsComeFromTheShipAndItsFittedEquipment()
        {
            var fitted = Fit("ShieldGenerator1", "ShieldGenerator1", "Capacitor1", "FuelTank1", "Armor1", "CargoSlot1", "CargoSlot1", "Cabin1");
            // This entry has no item. The maxima and sums below must still come out as stated with
            // it present.
            fitted.Add(new ShipEquipment());
            var ship = new ShipBasic(new Ship { ShipType = "Frigate", UserShipEquipment = fitted }, MainDataModel.CurrentCharacter);

            Assert.Equal(new[] { 400f, 400f, 150f, 1000f }, new[] { ship.ShieldMax, ship.ArmorMax, StaticValues.GetMaxEnergy(fitted), StaticValues.GetMaxFuel(fitted) });
            Assert.Equal(100d, StaticValues.GetMaxCargoSpace(fitted));
            Assert.Equal(2, StaticValues.GetTotalCountOfCabin(fitted));
            // With 100 of cargo space, 3 units of size 5 and 10 units of size 1 leave 100 − 15 −
            // 10 = 75.
            Assert.Equal(100d - 3 * 5 - 10 * 1, StaticValues.GetEmptyCargoSpace(fitted, new List<int> { 3, 10 }, new List<double> { 5, 1 }));
            // For an unknown ship type fitted with one Armor1, the maximum armor is expected to be
            // 100.
            Assert.Equal(100f, StaticValues.GetMaxArmor("NoSuchShip", Fit("Armor1")));
            // A module started at 12:00:00 is expected to finish at 12:00:05.
            Assert.Equal(new DateTime(2030, 1, 1, 12, 0, 5), StaticValues.GetModuleOnFinishTime(new DateTime(2030, 1, 1, 12, 0, 0)));
        }

        [Fact]
        public void SkillsDronesShipsAndDistancesFollowTheirRules()
        {
            var skills = new List<UserSkill> { new UserSkill { SkillName = "Lasers", Level = 3 }, new UserSkill { SkillName = "Navigation", Level = 1 } };
            // Lasers at 3 is not enough on its own: LaserWeapon1 also needs Navigation at level 2,
            // and here it is only 1.
            Assert.False(SkillsHelper.CheckAvailableWorkWithItem(skills, StaticValues.GetItemFromStaticData("LaserWeapon1")));
            Assert.True(SkillsHelper.CheckAvailableWorkWithItem(skills, StaticValues.GetItemFromStaticData("Shuttle")));

            Assert.True(DronesRules.IsDrone(ItemGroupEnum.LightLaserDrone));
            Assert.False(DronesRules.IsDrone(ItemGroupEnum.DronesController));
            Assert.Equal("корабль игрока, корабль пирата, дрон", TextHelper.GetTargetsTextForDroneType(ItemGroupEnum.LightLaserDrone));

            // From (1,1) to (4,5) the legs are 3 and 4, so the distance is 5.
            Assert.Equal(5d, MathHelper.GetDistanceBetweenTwoPoints(1, 1, 4, 5));
            // These two calls pin where the tolerance lies: 11.05 still counts as on the circle
            // and 11.1 does not.
            Assert.True(MathHelper.CheckPointOnCircle(10, 10, 10, 11.05, 1.07));
            Assert.False(MathHelper.CheckPointOnCircle(10, 10, 10, 11.1, 1.07));
        }
    }
}
