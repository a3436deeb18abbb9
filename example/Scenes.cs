// The host's scenes: a builder for each scene the scripts load (Menu first, CityScene, HeyzapTest).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public static void Register()
        {
            // Each scene name is paired with the builder the engine runs for that scene.
            Engine.RegisterScene("Menu", Menu);
            Engine.RegisterScene("CityScene", City);
            Engine.RegisterScene("HeyzapTest", HeyzapTest);
        }

        /// <summary>
        /// The name defaults to the component type's name, e.g. Add&lt;GameManager&gt;(root) makes
        /// a child called "GameManager".
        /// </summary>
        static T Add<T>(Transform parent, string name = null) where T : Component { return Wire.Add<T>(parent, name ?? typeof(T).Name); }

        /// <summary>Menu: the persistent managers and the menu and empire UI, under TransitionManager.</summary>
        static void Menu()
        {
            // Returns early when a TransitionManager instance already exists, so loading Menu
            // again does not build a second set of managers.
            if (TransitionManager.instance != null) return;
            var root = new GameObject("TransitionManager").AddComponent<TransitionManager>().transform;
            // Each manager gets its own child named by the type's Name; both MissionManager types
            // have the Name "MissionManager", so two children share it.
            foreach (Type t in new[] { typeof(Account), typeof(GameData), typeof(Database), typeof(Constants), typeof(AchievementManager),
                typeof(AnalyticsManager), typeof(MissionManager), typeof(WelbeVel.SimpleMissions.MissionManager), typeof(WelbeVel.SimpleMissions.MissionSave),
                typeof(LocationManager), typeof(CityDatabase), typeof(TruckerDatabase), typeof(EmployeeManager), typeof(JobManager),
                typeof(EmpireManager), typeof(UIManager), typeof(MapManager), typeof(FadeManager), typeof(UnibillManager),
                typeof(VideoAdHandler), typeof(HeyzapHandler), typeof(TutorialManager), typeof(MenuManager) })
                Wire.Child(root, t.Name).AddComponent(t);
            // The order matters because later builders read what earlier ones made, e.g.
            // ShopContent reads the confirmPurchase set by MenuUIContent.
            MenuContent(root);
            MenuUIContent(root);
            GarageContent(root);
            ShopContent(root);
            AchievementContent(root);
            EmpireContent(root);
            BusMenuContent(root);
            TutorialMenuContent(root);
            // Runs last, so it only fills the references the builders left unset.
            Wire.All(root.gameObject);
        }

        static void City()
        {
            var root = new GameObject("City").transform;
            Add<GameManager>(root);
            CityContent(root);
            TutorialContent(root);
            CareerContent(root);
            RoadRulesCityContent(root);
            EffectsContent(root);
            Wire.All(root.gameObject);
            // Called after Wire.All, so the world map's unset references have already been filled
            // when it generates.
            root.GetComponentInChildren<WorldMap>(true).GenerateWorldMap();   // the editor-time builder, run when the scene was saved
        }

        static void HeyzapTest()
        {
            var root = new GameObject("HeyzapTest").transform;
            HeyzapContent(root);
            Wire.All(root.gameObject);
        }

        // Content of the jobs, one file an area (each a partial method; unset ones do nothing).
        static partial void MenuUIContent(Transform root);
        static partial void GarageContent(Transform root);
        static partial void ShopContent(Transform root);
        static partial void AchievementContent(Transform root);
        static partial void EmpireContent(Transform root);
        static partial void BusMenuContent(Transform root);
        static partial void RoadRulesCityContent(Transform root);
        static partial void EffectsContent(Transform root);
        static partial void HeyzapContent(Transform root);
        static partial void TutorialMenuContent(Transform root);
        static partial void CityContent(Transform root);
        static partial void TutorialContent(Transform root);

    }
}
