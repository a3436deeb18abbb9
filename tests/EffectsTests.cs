/*
 * Drives the game through GameTest's Do command strings and checks visual and input effects in a
 * free ride. The effects covered are map pinch zoom, orbit and turntable camera control, the
 * in-game yaw orbit, camera switching, paint colour, destructible props, the loading icon tween,
 * billboards, screen fades and the side window. Most tests start a free ride and run some
 * simulated seconds before reading component state found by name through Host.Find. Touches are
 * injected by adding moved touches to Input.touches. They stay in place across runs until a test
 * clears them, so the order of Touch, run and Clear calls decides which frames see them.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Example;
using TruckControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EffectsTests : GameTest
    {
        /// <summary>
        /// Looks up a scene object by name through Host.Find and returns its component of type T,
        /// so each assertion reads live state rather than a cached reference.
        /// </summary>
        static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

        /// <summary>
        /// Appends one touch in the Moved phase at (x, y) with the given per-frame delta; it is not
        /// removed after a frame, so the same touch keeps acting on every frame until Input.touches
        /// is cleared.
        /// </summary>
        static void Touch(float x, float y, float dx, float dy) { Input.touches.Add(new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved }); }

        [Fact]
        public void J25_PinchZoomsTheMapAndItsButtonRescales()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.1");
            Touch(400, 360, -10, 0); Touch(880, 360, 10, 0);   // two fingers spreading: zoom in
            Do("run 0.1");
            // Clearing before the last run lets the zoom settle with no fingers down, so the
            // values read below are the state after the pinch ended.
            Input.touches.Clear();
            Do("run 0.1");
            // The expected values keep the map holder's height at twice the camera's orthographic
            // size (2 × 80 = 160) and the button's width equal to that size.
            Assert.Equal(80, Get<Camera>("MapCamera").orthographicSize, 3);
            Assert.Equal(160, Get<RectTransform>("MapHold").sizeDelta.y, 3);
            Assert.Equal(80, Get<RectTransform>("MapButton").sizeDelta.x, 3);
            // The Props layer's cull distance on CullCamera is expected to be 30 after the pinch;
            // the index comes from the layer name, so renaming the layer breaks this lookup.
            Assert.Equal(30, Get<Camera>("CullCamera").layerCullDistances[LayerMask.NameToLayer("Props")]);
        }

        [Fact]
        public void OrbitPitchStaysBetween20And88AndIgnoresTheBands()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.1");
            Transform orbit = Host.Find("OrbitCamera").transform;
            Touch(640, 100, 0, 10);                              // bottom band: not registered
            Do("run 0.2");
            // 45 degrees is the starting pitch, unchanged because the touch at y = 100 lies in the
            // ignored bottom band.
            Assert.Equal(45, orbit.eulerAngles.x, 2);
            Input.touches.Clear(); Touch(640, 360, 0, 10);      // up: pitch falls, held at 20
            // Two seconds of a held touch is long enough to push the pitch to its limit, so the
            // assertion checks the clamp rather than the rate.
            Do("run 2");
            Assert.Equal(20, orbit.eulerAngles.x, 2);
            Input.touches.Clear(); Touch(640, 360, 0, -10);     // down: pitch rises, held at 88
            Do("run 2");
            Assert.Equal(88, orbit.eulerAngles.x, 2);
        }

        [Fact]
        public void TouchPanelTurnsWithFadingForceAndStopsTheTurntableWhileTouched()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.1");
            var panel = Get<CameraTouchPanel>("TouchPanel");
            Transform turntable = Host.Find("Turntable").transform;
            // OnPointerDown is expected to disable the turntable's Rotator, so only the drag force
            // turns it while the panel is touched.
            panel.OnPointerDown(new PointerEventData());
            Assert.False(turntable.GetComponent<Rotator>().enabled);
            float before = turntable.eulerAngles.y;
            panel.OnDrag(new PointerEventData { delta = new Vector2(100, 0) });
            Do("run 0.02");
            // Expects a turn of 2 × 0.98 = 1.96 degrees one 0.02 s step after a 100-pixel drag;
            // eulerAngles wraps into 0 to 360, so this holds only while before + 1.96 stays below
            // 360.
            Assert.Equal(before + 2 * 0.98f, turntable.eulerAngles.y, 2);
            Do("run 10");
            float settled = turntable.eulerAngles.y;
            Do("run 1");
            // Ten seconds is taken as enough for the force to fade; a further second must not move
            // the turntable at all.
            Assert.Equal(settled, turntable.eulerAngles.y, 2);   // the drag force has faded out
            panel.OnPointerUp(new PointerEventData());
            // Releasing the panel is expected to enable the Rotator again.
            Assert.True(turntable.GetComponent<Rotator>().enabled);
        }

        [Fact]
        public void IngameOrbitWrapsYawAndEasesBackToZeroAfterItsDelay()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.1");
            var orbit = Get<IngameOrbit>("IngameOrbit");
            CarCameras cam = GameManager.instance.mainCamera;
            cam.MayOrbit = false;                                 // a plain load starts the current bus line with camera 0
            orbit.OnDrag(new PointerEventData { delta = new Vector2(-10, 0) });
            Assert.Equal(0, cam.yawAngle);                        // not while the camera may not orbit
            cam.MayOrbit = true;
            orbit.OnDrag(new PointerEventData { delta = new Vector2(-10, 0) });
            // A 10-pixel drag to the left turns yaw by −5 degrees, which wraps from 0 to 355; the
            // next 20-pixel drag adds 10, and 355 + 10 = 365 wraps to 5.
            Assert.Equal(355, cam.yawAngle);
            orbit.OnDrag(new PointerEventData { delta = new Vector2(20, 0) });
            Assert.Equal(5, cam.yawAngle);
            orbit.OnEndDrag(new PointerEventData());
            // After the drag ends the yaw is held for a delay: still 5 at 1.9 s, already moving by
            // 2.1 s.
            Do("run 1.9");
            Assert.Equal(5, cam.yawAngle);
            Do("run 0.2");
            Assert.InRange(cam.yawAngle, 1, 4.9f);                // easing back, not at once
            Do("run 1");
            Assert.Equal(0, cam.yawAngle);
            orbit.OnDrag(new PointerEventData { delta = new Vector2(-10, 0) });
            orbit.OnEndDrag(new PointerEventData());
            Do("run 2.1");
            // From 355 the yaw is expected to ease up toward 360 rather than down through 180, so
            // after 2.1 s it lies between 355.1 and 359.
            Assert.InRange(cam.yawAngle, 355.1f, 359);            // the short way, on through 360
            Do("run 1");
            Assert.Equal(0, cam.yawAngle);
        }

        [Fact]
        public void SetCameraCopiesTheChosenCarCameraToTheMainCamera()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.1");
            // Replacing curPlayer before the switch means the copied target must be this new
            // object, which the name check below confirms.
            GameData.instance.curPlayer = new GameObject("Truck").AddComponent<Player>();
            Do("call InterfaceManager.SwitchCamera 3");
            CarCameras main = GameManager.instance.mainCamera, chosen = GameManager.instance.CarCameras[3];
            Assert.Equal("Truck", main.target.name);
            // Compares eight numeric settings in a fixed order as two arrays, so a mismatch report
            // shows which position differs.
            Assert.Equal(new[] { chosen.distance, chosen.height, chosen.yawAngle, chosen.pitchAngle, chosen.rotationDamping, chosen.heightDamping, chosen.OrbitAngle, chosen.PauseFollowTime },
                new[] { main.distance, main.height, main.yawAngle, main.pitchAngle, main.rotationDamping, main.heightDamping, main.OrbitAngle, main.PauseFollowTime });
            Assert.Equal(chosen.MayOrbit, main.MayOrbit);
            // The main camera must share the chosen camera's Camera instance itself, not an equal
            // copy.
            Assert.Same(chosen.mycamera, main.mycamera);
        }

        [Fact]
        public void J26_EffectsRunInTheCity()
        {
            // 1.28 s is 0.48 + 0.8, the same run time
            // LoadingAnimationFillsBackAndForthUntilDisabled uses, so the icon is expected at the
            // same 0.91 fill. The colour argument 16744448 equals 255·65536 + 128·256, read as red
            // 255, green 128, blue 0.
            Do("call MenuManager.PlayFreeRide", "run 1.28", "call ColorModifier.SetColor 16744448", "trigger Lamppost Billboard");
            Assert.Equal(new Color(1, 128 / 255f, 0), Get<MeshRenderer>("Cab").material.GetColor("_Color"));
            // The blade rotation is checked after 1.28 s of running, to within 0.1 degree.
            Assert.Equal(117, Host.Find("Blades").transform.eulerAngles.z, 1);
            // The Billboard trigger is expected to break the lamppost: its rigidbody leaves
            // kinematic mode and its light goes off.
            Assert.False(Get<Rigidbody>("Lamppost").isKinematic);
            Assert.False(Host.Find("LampLight").activeSelf);
            Assert.Equal(0.91f, Get<Image>("LoadingIcon").fillAmount, 2);   // a full fill and on its way back
            // Regex.Matches over the command output must find "Batched ON" exactly once, so a
            // second press or log line in that run would fail the test.
            Assert.Single(Regex.Matches(Do("press 275 445", "run 0.1"), "Batched ON"));   // the GUI button at (250, 250) from the top, once
            Assert.False(Host.Find("Industrial").activeSelf);
            // Batching leaves the source object inactive and places a batched copy under the
            // IndustrialArea parent; pressing again is expected to reactivate the source.
            Assert.Equal("IndustrialArea", Host.Find("Industrial_Batched").transform.parent.name);
            Assert.Contains("Batched OFF", Do("press 275 445", "run 0.02"));
            Assert.True(Host.Find("Industrial").activeSelf);
            Do("call SideWindow.WindowClick", "run 1");
            Assert.True(Get<SideWindow>("SideWindow").isOpened);
            // Reads the private instance field named test through reflection, then casts it to
            // PublicTest to call GetName.
            object test = typeof(WelbeVel.Voorbeeld.TestNamespace).GetField("test", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<WelbeVel.Voorbeeld.TestNamespace>("TestNamespace"));
            Assert.Equal("NietJordan", ((WelbeVel.Voorbeeld.PublicTest)test).GetName());
        }

        [Fact]
        public void ColorModifierSetsColourAndHalfBrightAmbient()
        {
            // 16711680 equals 255·65536, read as pure red (1, 0, 0).
            Do("call MenuManager.PlayFreeRide", "run 0.1", "call ColorModifier.SetColor 16711680");
            Material body = Get<MeshRenderer>("Body").material;
            Assert.Equal(new Color(1, 0, 0), body.GetColor("_Color"));
            // The ambient colour is half the RGB of the paint with alpha forced to 1: red (1, 0,
            // 0) gives (0.5, 0, 0, 1), and (0.2, 0.4, 0.6, 0.5) gives (0.1, 0.2, 0.3, 1).
            Assert.Equal(new Color(0.5f, 0, 0, 1), body.GetColor("_AmbientColor"));
            Get<ColorModifier>("Paint").SetColor(new Color(0.2f, 0.4f, 0.6f, 0.5f));
            Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 1), body.GetColor("_AmbientColor"));
        }

        [Fact]
        public void DestructibleIgnoresItsOwnPartKeepsItsLightOffAndResetsWhenEnabled()
        {
            // Triggering with the lamppost's own Post part must not break it, so the rigidbody
            // stays kinematic.
            Do("call MenuManager.PlayFreeRide", "run 0.1", "trigger Lamppost Post");
            var lamp = Get<Destructible>("Lamppost");
            Assert.True(lamp.rigidBody.isKinematic);
            Do("trigger Lamppost Billboard");
            // Once broken, SetLight(true) must leave the lamp light off.
            lamp.SetLight(true);
            Assert.False(Host.Find("LampLight").activeSelf);
            lamp.DestrObject.position = new Vector3(25, -3, 40);
            // Disabling and enabling the object runs its enable-time reset, which is expected to
            // restore kinematic, gravity-free physics and move the moved part back to (20, 0, 40).
            lamp.gameObject.SetActive(false); lamp.gameObject.SetActive(true);
            Assert.True(lamp.rigidBody.isKinematic);
            Assert.False(lamp.rigidBody.useGravity);
            Assert.Equal(new Vector3(20, 0, 40), lamp.DestrObject.position);
            lamp.SetLight(true);                                  // reset: its light may come on again
            Assert.True(Host.Find("LampLight").activeSelf);
        }

        [Fact]
        public void LoadingAnimationFillsBackAndForthUntilDisabled()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.48");   // the load's first frame makes 0.5 s
            Image icon = Get<Image>("LoadingIcon");
            Assert.Equal(0.75f, icon.fillAmount, 2);             // DOTween's default ease, OutQuad
            Do("run 0.8");
            Assert.Equal(0.91f, icon.fillAmount, 2);             // on its way back
            // Once the icon is inactive its fill must stay frozen at 0.91 over further runs.
            icon.gameObject.SetActive(false);
            Do("run 0.5");
            Assert.Equal(0.91f, icon.fillAmount, 2);
        }

        [Fact]
        public void BillBoardFacesTheCameraOnlyWhileVisibleInADrive()
        {
            Do("call MenuManager.PlayFreeRide", "run 0.1");
            GameObject board = Host.Find("Billboard");
            // With no drive started, no target and a fixed camera rotation, the board must not
            // turn even though it is marked visible.
            GameData.instance.GameStarted = false;                // as before a drive starts: no drive, a still camera
            GameManager.instance.mainCamera.target = null;
            GameManager.instance.mainCamera.transform.eulerAngles = new Vector3(10, 90, 0);
            // Sends the visibility callback by message, as the renderer would, since no real
            // rendering decides visibility here.
            UnityEngine.Host.Engine.SendMessage(board, "OnBecameVisible");
            Do("run 0.1");
            Assert.Equal(0, board.transform.eulerAngles.y, 2);   // no drive started
            GameData.instance.GameStarted = true;
            Do("run 0.1");
            // With a drive started, the visible board takes the camera's yaw of 90 degrees.
            Assert.Equal(new Vector3(0, 90, 0), board.transform.eulerAngles);
            UnityEngine.Host.Engine.SendMessage(board, "OnBecameInvisible");
            GameManager.instance.mainCamera.transform.eulerAngles = new Vector3(0, 180, 0);
            Do("run 0.1");
            // After OnBecameInvisible the board keeps its yaw of 90 even though the camera turned
            // to 180.
            Assert.Equal(90, board.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void FadeManagerFadesOutThenInThenCallsBack()
        {
            // No free ride is started here; the quit confirm panel is opened and given 0.5 s to
            // finish its own fade in.
            Do("run 0.1", "call MenuManager.OpenQuitConfirm", "run 0.5");
            GameObject confirm = Host.Find("QuitConfirm");
            Assert.True(confirm.activeSelf);
            Assert.Equal(1, confirm.GetComponent<CanvasGroup>().alpha);
            Assert.False(FadeManager.instance.inTransition);
            var next = new GameObject("Next").AddComponent<CanvasGroup>();
            next.gameObject.SetActive(false);
            bool called = false;
            // DoFade takes the panel to hide, the panel to show and a callback; the checks below
            // expect the first to fade out and deactivate, the second to be activated at full
            // alpha, then the callback, with inTransition true only in between.
            FadeManager.instance.DoFade(confirm.GetComponent<CanvasGroup>(), next, () => called = true);
            Do("run 0.1");
            Assert.True(confirm.GetComponent<CanvasGroup>().alpha < 1);
            Assert.True(FadeManager.instance.inTransition);
            Do("run 0.5");
            Assert.False(confirm.activeSelf);
            Assert.True(next.gameObject.activeSelf);
            Assert.Equal(1, next.alpha);
            Assert.True(called);
            Assert.False(FadeManager.instance.inTransition);
        }

        [Fact]
        public void SideWindowOpensClosesAndSnapsAfterADrag()
        {
            // WindowClick is called twice with a second each, so the window ends closed after one
            // full open and close.
            Do("call MenuManager.PlayFreeRide", "run 0.1", "call SideWindow.WindowClick", "run 1", "call SideWindow.WindowClick", "run 1");
            var side = Get<SideWindow>("SideWindow");
            Assert.False(side.isOpened);
            // Closed means anchored x −300 with the hint arrow turned 180 degrees.
            Assert.Equal(-300, side.myParent.anchoredPosition.x);
            Assert.Equal(180, side.hint.eulerAngles.z, 2);
            side.startDrag();
            // Dragging follows the touch delta directly: −300 + 40 = −260.
            Touch(300, 300, 40, 0);
            side.Dragging();
            Assert.Equal(-260, side.myParent.anchoredPosition.x);
            side.endDrag();
            // After a 40-pixel drag from closed, endDrag is expected to snap the window fully open
            // at x 0.
            Assert.Equal(0, side.myParent.anchoredPosition.x);
        }
    }
}
