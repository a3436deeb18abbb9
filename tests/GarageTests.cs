using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J7 garage, J8 customization, J9 achievements, J10 daily and Christmas missions.</summary>
    public class GarageTests : GameTest
    {
        const string Pay = "call ConfirmPurchase.ProcessPayment";

        string Buy(params string[] commands) { return Do(commands.Concat(new[] { "run 1", Pay, "run 1" }).ToArray()); }

        static Material Paint(GameObject truck) { return truck.transform.Find("Body").GetComponent<MeshRenderer>().sharedMaterial; }

        [Fact]
        public void GarageBuysEquipsAndUpgradesTrucks()
        {
            Do("run 0.1", "call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage");
            Assert.Contains("TruckName: Santa Express", Do("call Garage.ChangeTruck -1", "texts Garage"));
            string hauler = Do("call Garage.ChangeTruck -5", "texts Garage");
            Assert.Contains("TruckName: Hauler", hauler);
            Assert.Contains("BuyTruckSoft/Price: ", hauler);
            Assert.Contains("8.000", hauler);
            Assert.Contains("GoldBonusText: 50% more Cash!", hauler);
            Assert.Contains("LicenseText: ClassB License required", Do("call Garage.ChangeTruck 1", "texts Garage"));

            Buy("call Garage.ChangeTruck -1", "call Garage.BuyTruck true");
            Assert.Equal(1, Account.instance.CurrentTruck);
            string upgraded = Buy("call Garage.SelectUpgrade 0", "call Garage.UpgradeSelected true") + Do("texts Garage");
            Assert.Contains("Engine/Level: LEVEL 2", upgraded);
            Assert.Contains("HorsePower/Amount: 460", upgraded);
            Assert.Equal(Garage.instance.StatBoughtSprite, Garage.instance.HorsePowerBlocks[1].sprite);
            Assert.Equal(20000 - 8000 - 500, Account.instance.SoftCurrency);

            Do("call Garage.ChangeTruck -1", "click EquipTruck", "call Garage.CloseGarage");
            Assert.Equal(0, Account.instance.CurrentTruck);
            Assert.True(MenuManager.instance.MainMenu.activeSelf);
            Restart();
            Assert.True(Database.instance.AllTrucks[1].myStats.Unlocked);
            Assert.Equal(1, Database.instance.AllTrucks[1].myStats.EngineUpgradeCounter);
        }

        [Fact]
        public void StoreTruckShowsItsPackInsteadOfAPrice()
        {
            Do("run 0.1", "call MenuManager.OpenGarage", "call Garage.ChangeTruck 5");
            Assert.False(Garage.instance.BuyButton.activeSelf);
            bool packInScene = UnityEngine.Object.FindObjectsOfType<UnibillPack>().Any(p => p.ID == Scenes.TruckPack);
            Assert.Equal(packInScene, Garage.instance.IAPPack.gameObject.activeSelf);
            Assert.Equal(!packInScene, Garage.instance.IAPbutton.activeSelf);
            if (packInScene) Assert.Equal(Scenes.TruckPack, Garage.instance.IAPPack.myPack.ID);
        }

        [Fact]
        public void UpgradePriceGrowsWithTheSquareOfTheLevelUpToFour()
        {
            Do("run 0.1", "call Account.GainSoftCurrency 40000", "call MenuManager.OpenGarage");
            for (int part = 0; part < 3; part++)
            {
                int basePrice = new[] { 500, 300, 400 }[part];
                for (int level = 0; level < 4; level++)
                {
                    int before = Account.instance.SoftCurrency;
                    Buy("call Garage.SelectUpgrade " + part, "call Garage.UpgradeSelected true");
                    Assert.Equal(basePrice * (level + 1) * (level + 1), before - Account.instance.SoftCurrency);
                }
                Assert.False(Garage.instance.BuyUpgradesButtons.activeSelf);
            }
            Stats stats = Database.instance.AllTrucks[0].myStats;
            Assert.Equal(new[] { 4, 4, 4 }, new[] { stats.EngineUpgradeCounter, stats.TiresUpgradeCounter, stats.ExhaustUpgradeCounter });
            Assert.Equal(1, AchievementManager.instance.Achievements.First(a => a.achievementType == AchievementManager.AchievementType.FullyUpgradeTruck).curAmount);
        }

        [Fact]
        public void CustomizationPreviewsBuysAndDressesTheTruck()
        {
            Do("run 0.1", "call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage", "click Customize", "run 0.1");
            GameObject preview = Garage.instance.CurrentPreviewModel;
            Assert.Contains("Item1/Price/Soft: 500", Do("texts Customization"));
            Assert.Contains("BuyItemSoft/Price: 500", Do("click Item1", "texts Customization"));
            Assert.Equal("Matte Red", Paint(preview).name);
            string bought = Buy("call CustomizationHandler.UpgradeSelected true") + Do("texts Customization");
            Assert.Contains("Item1/Bought/Label: Bought", bought);

            Buy("click Decals", "run 0.5", "click Item2", "call CustomizationHandler.UpgradeSelected true");
            Do("click DecalPosition1");
            Assert.Equal("Decal2", preview.GetComponent<DecalModifier>().DecalFaces[1].sprite.name);
            Do("click Horns", "run 0.5", "click Item1");
            Assert.Equal("Horn1", CustomizationHandler.instance.GetComponent<AudioSource>().lastOneShot.name);
            Do("click LicensePlate", "run 0.5");
            CustomizationHandler.instance.LicensePlateEditorText.text = "TRUCK 1";
            Buy("click BuyItemSoft");
            Assert.Equal("TRUCK 1", preview.transform.Find("Plate").GetComponent<TextMesh>().text);

            Do("call TopBar.Back");
            Assert.True(Garage.instance.gameObject.activeSelf);
            Assert.Equal("Matte Red", Paint(Database.instance.AllTrucks[0].gameObject).name);
            Restart();
            Do("run 0.1", "call MenuManager.OpenGarage", "run 0.1");
            GameObject spawned = Garage.instance.CurrentPreviewModel;
            Assert.Equal("Matte Red", Paint(spawned).name);
            Assert.Equal("Decal2", spawned.GetComponent<DecalModifier>().DecalFaces[1].sprite.name);
            Assert.Equal("TRUCK 1", spawned.transform.Find("Plate").GetComponent<TextMesh>().text);
        }

        [Fact]
        public void MetalPaintIsLockedBelowLevelFive()
        {
            Do("run 0.1", "call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage", "click Customize", "run 0.1", "click MetalPaint", "run 0.5");
            Assert.True(CustomizationHandler.instance.LevelFiveLock.activeSelf);
            Assert.Contains("BuyItemSoft/Price: -", Do("click Item0", "texts Customization"));
            Do("call CustomizationHandler.UpgradeSelected true", "run 1");
            Assert.False(ConfirmPurchase.instance.ConfirmPurchaseScreen.activeSelf);

            for (int i = 0; i < 5; i++) Do("call Account.CheckExperience 0");
            Do("click MattePaint", "run 0.5", "click MetalPaint", "run 0.5");
            Assert.False(CustomizationHandler.instance.LevelFiveLock.activeSelf);
            Buy("click Item0", "call CustomizationHandler.UpgradeSelected true");
            Assert.Equal(20000 - 2000, Account.instance.SoftCurrency);
            Assert.Equal("Metal White", Paint(Garage.instance.CurrentPreviewModel).name);
        }
    }
}
