// The player's stand-in for the Unity scenes and prefabs: builds each scene's objects as the
// Unity scene would hold them, and registers the prefabs for Resources.Load.
using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Controllers;
using Assets.TK2DEasyBinding.Bindings;
using Kender.uGUI;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Scenes
    {
        private static readonly Type[] Views = { typeof(TitleView), typeof(LevelsView), typeof(BoardView), typeof(PauseView), typeof(ShopView), typeof(RateUsView), typeof(WinView) };

        public static void Build(string scene)
        {
            // Unity's Application.isEditor is read-only and set by the engine; the player sets it
            // here, so the Editor scene, which builds the same objects as Main, runs as if in the
            // editor.
            Application.isEditor = scene == "Editor";
            var cell = Cell();
            EngineHost.RegisterPrefab("Cell", cell.gameObject);
            Prefabs(cell);
            switch (scene)
            {
                case "Main":
                case "Editor":
                    Game();
                    break;
                case "Load":
                    new GameObject("LoadMain").AddComponent<LoadMain>();
                    break;
                case "LoadingTest":
                    new GameObject("LoadingTest").AddComponent<LoadingTest>();
                    break;
                case "LoadInstanceTest":
                    new GameObject("LoadInstanceTest").AddComponent<LoadInstanceTest>().prefab = cell.gameObject;
                    break;
                default:
                    throw new ArgumentException("no scene " + scene);
            }
        }

        private static GameObject Child(string name, GameObject parent, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.SetActive(active);
            return go;
        }

        private static PuzzleCell Cell()
        {
            var go = new GameObject("Cell");
            var cell = go.AddComponent<PuzzleCell>();
            Child("Bounds", go, false);
            var parts = Child("ShapeParts", go);
            for (var i = 0; i < 4; i++)
                Child("Part" + i, parts).AddComponent<tk2dSprite>().SetSprite("HorizontalStripe");
            Child("NumberText", go, false).AddComponent<tk2dTextMesh>();
            Child("Bg", go).AddComponent<tk2dSprite>().SetSprite("Bg1");
            Child("IsFixed", go, false);
            Child("IsClosed", go, false);
            Child("IsNew", go, false);
            return cell;
        }

        private static void Prefabs(PuzzleCell cell)
        {
            var controller = new GameObject("Main Controller");
            controller.AddComponent<Main>().cellPrefab = cell;
            controller.AddComponent<AnalyticsInst>().googleAnalytics = controller.AddComponent<GoogleAnalyticsV3>();
            controller.AddComponent<ExceptionHandler>();
            EngineHost.RegisterPrefab("Main Controller", controller);

            var sound = new GameObject("Sound Controller");
            // Unity gives AudioClip no public constructor and makes clips through AudioClip.Create
            // or from imported assets; here a clip is built from its name alone.
            sound.AddComponent<SoundController>().clips = new[] { "Danoiz_mono", "click", "wood_click", "MAGIC_SPELL_Flyby_Whoosh_Airy_Pad_stereo" }
                .Select(name => new AudioClip(name)).ToArray();
            EngineHost.RegisterPrefab("Sound Controller", sound);

            var constructor = new GameObject("Constructor");
            var grid = constructor.AddComponent<ConstructorGrid>();
            grid.cellPrefab = cell;
            grid.root = Child("Root", constructor);
            EngineHost.RegisterPrefab("Constructor", constructor);
        }

        private static void Game()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<CanvasScaler>();
            foreach (var view in Views) Members(Child(view.Name, canvas), view);

            var panel = Child("Panel", canvas);
            Child("Text", panel).AddComponent<Text>();
            foreach (var name in new[] { "ComboBox", "SideComboBox", "SizeComboBox", "ModeComboBox", "SaveComboBox" })
                Child(name, panel).AddComponent<ComboBox>();
            Child("InputField", panel).AddComponent<InputField>();
            Child("Toggle", panel).AddComponent<Toggle>();
            Child("SaveButton", panel).AddComponent<Button>();
            Members(Child("EditorPanelView", panel), typeof(EditorPanelView));

            var tk2dRoot = new GameObject("tk2dRoot");
            Child("Bg", tk2dRoot).AddComponent<tk2dSprite>();
            Child("Arrow", tk2dRoot, false).AddComponent<tk2dSprite>();

            var camera = new GameObject("Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<tk2dCamera>();
            new GameObject("CommonPool").AddComponent<SpawnPool>().poolName = "CommonPool";
            new GameObject("EntryPoint").AddComponent<EntryPoint>();
        }

        /// <summary>Is/Has members are flags, hidden at first; Text, Price and Number members are texts; the rest are buttons.</summary>
        private static void Members(GameObject view, Type type)
        {
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.Name != "IsVisible"))
            {
                var flag = field.Name.StartsWith("Is") || field.Name.StartsWith("Has");
                var member = Child(field.Name, view, !flag);
                if (flag)
                {
                    if (field.Name == "IsMessageVisible") member.AddComponent<Text>();
                }
                else if (field.Name.EndsWith("Text") || field.Name.EndsWith("Price") || field.Name.EndsWith("Number"))
                {
                    member.AddComponent<Text>();
                    member.AddComponent<UnityUITextBinding>();
                }
                else
                {
                    member.AddComponent<Button>();
                    member.AddComponent<UnityUIOnClickBinding>();
                }
            }
        }
    }
}
