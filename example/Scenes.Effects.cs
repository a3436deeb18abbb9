// The host's scenes: the city's camera, touch and effect behaviours, one object each with what it needs.
using TruckControls;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Voorbeeld;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Looks up the GameManager's main camera, so CityContent must have run before this.
        /// </summary>
        static partial void EffectsContent(Transform root)
        {
            // The zoomable map camera, its held UI and a button that rescales with it.
            var map = Add<Camera>(root, "MapCamera");
            var pinch = map.gameObject.AddComponent<PinchZoom>();
            pinch.myCamera = map;
            pinch.holdLocation = Wire.Child(root, "MapHold").GetComponent<RectTransform>();
            // The map camera's zoom is held between 25 and 100.
            pinch.minZoom = 25; pinch.maxZoom = 100; pinch.zoomSpeed = 10;
            // The button is parented to the held rect and is given the map camera.
            var mapButton = Add<SelectableButton>(pinch.holdLocation, "MapButton");
            mapButton.myCamera = map;
            mapButton.scalingFactor = new Vector2(1, 1);

            var orbit = Add<TouchCameraOrbit>(root, "OrbitCamera");
            // Starts pitched 45 degrees down.
            orbit.transform.eulerAngles = new Vector3(45, 0, 0);
            orbit.verticalSpeed = 0.25f;   // at most 1 degree of pitch a frame, so a step never crosses 90 past the clamp

            // A turntable the touch panel turns; touching stops its own spin until released.
            var turntable = Add<Rotator>(root, "Turntable");
            // The turntable spins its own transform about Y at speed 20.
            turntable.objectToRotate = turntable.transform;
            turntable.myAxis = Rotator.Axis.Y; turntable.speed = 20;
            var panel = Add<CameraTouchPanel>(root, "TouchPanel");
            panel.Targets = new[] { turntable.gameObject };
            panel.OnTouch = new UnityEngine.Events.UnityEvent();
            panel.OnRelease = new UnityEngine.Events.UnityEvent();
            // The cast to Behaviour toggles enabled. A touch turns the spin off and a release
            // turns it back on, so the finger alone turns the table while held.
            panel.OnTouch.AddListener(() => ((Behaviour)turntable).enabled = false);
            panel.OnRelease.AddListener(() => ((Behaviour)turntable).enabled = true);

            var gm = root.GetComponentInChildren<GameManager>();
            var drag = Add<IngameOrbit>(root, "IngameOrbit");
            drag.target = gm.mainCamera;
            drag.power = 0.5f; drag.timeTillReset = 2;

            // If no layer resolves to the name "Props", index 8 of LayerMask.layerNames is given
            // that name, so the cull camera's layer name below has something to match.
            if (LayerMask.NameToLayer("Props") < 0) LayerMask.layerNames[8] = "Props";
            var cull = Add<Camera>(root, "CullCamera").gameObject.AddComponent<LayerDistance>();
            cull.Layer = "Props";

            // Effects.
            var paint = Add<ColorModifier>(root, "Paint");
            paint.Objects = new Renderer[] { Add<MeshRenderer>(paint.transform, "Cab"), Add<MeshRenderer>(paint.transform, "Body") };

            var windmill = Add<Rotator>(root, "Windmill");
            // Only the Blades child turns, about Z, at speed 90; the windmill body stays still.
            windmill.objectToRotate = Wire.Child(windmill.transform, "Blades").transform;
            windmill.myAxis = Rotator.Axis.Z; windmill.speed = 90;

            Add<BillBoard>(root, "Billboard");

            var props = Add<Batcher>(root, "StaticProps");
            Wire.Child(props.transform, "Bench"); Wire.Child(props.transform, "Bin");
            var industrial = Add<BatcherRuntime>(root, "IndustrialArea");
            Wire.Child(Wire.Child(industrial.transform, "Industrial").transform, "Factory");
            industrial.testingbuttonTexture = new Texture2D(1, 1) { name = "BatchButton" };

            var lamp = Add<Destructible>(root, "Lamppost");
            // Placed at (20, 0, 40), the same spot as the tutorial's LearnParkLocation.
            lamp.transform.position = new Vector3(20, 0, 40);
            lamp.rigidBody = lamp.gameObject.AddComponent<Rigidbody>();
            lamp.DestrObject = Wire.Child(lamp.transform, "Post").transform;
            lamp.myLight = Add<Light>(lamp.transform, "LampLight").gameObject;

            var loading = Add<LoadingAnimation>(root, "LoadingIcon");
            loading.image = loading.gameObject.AddComponent<Image>();

            var side = Add<SideWindow>(root, "SideWindow");
            side.myParent = Wire.Child(side.transform, "SidePanel").GetComponent<RectTransform>();
            side.hint = Wire.Child(side.myParent, "Hint").GetComponent<RectTransform>();
            side.min = -300; side.max = 0; side.moveSpeed = 600;
            // The side panel starts at min (−300) and can slide up to max (0); the hint arrow is
            // turned 180 degrees.
            side.myParent.anchoredPosition = new Vector2(side.min, 0);
            side.hint.eulerAngles = new Vector3(0, 0, 180);

            Add<TestNamespace>(root);
        }
    }
}
