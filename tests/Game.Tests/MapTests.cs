/*
 * Drives the map scene through the test host and checks the camera's fly-in, drags, pan limits and
 * building taps against fixed screen points and camera positions. Each test starts a game, either
 * directly or through StartWithFlow, which also stores an age and marks first-time flow steps as
 * done. It then advances simulated time with EngineHost.Run or Step and reads the main camera's
 * local position, matching audio log lines, recorded analytics events or the current scene ID. The
 * building points assume the 1366 x 768 screen with the camera at rest, so they hit buildings only
 * once the fly-in has ended.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class MapTests
    {
        // Screen points of buildings in the map scene, with the camera at rest (x -1.75).
        private static readonly Vector2 PersonalPoint = new Vector2(480, 547);
        private static readonly Vector2 NailSalonPoint = new Vector2(880, 547);
        private static readonly Vector2 ContestPoint = new Vector2(484, 246);
        private static readonly Vector2 GroundPoint = new Vector2(1000, 400);

        private static Vector3 CameraPos
        {
            // This is the local position, not the world position, and every camera assertion in
            // these tests compares against local values.
            get { return Camera.main.transform.localPosition; }
        }

        private static int Taps
        {
            // Counts every line in the host log that equals this text exactly, so asserting 0 and
            // then 1 shows that only the later tap produced the sound.
            get { return EngineHost.Log.Count(line => line == "[Audio] Open_Coins"); }
        }

        // A started game whose first-time flow has reached the given steps, with an age stored.
        private static void StartWithFlow(GameGLDFirstFlowState completed)
        {
            TestGame.Start();
            // The age is stored before the flow steps are set. TheMapFliesIn... calls
            // TestGame.Start without this and records an Age_Gate_Impression.
            TallenorRoot.GetInstance<GameRecordStateModel>().SetData("GameAgeGateAgeKey", 20);
            // All has its own completion call, and any other value goes to
            // SetFirstFlowStateCompleted, including flag combinations such as DailyBonus |
            // SpecialDelivery.
            if (completed == GameGLDFirstFlowState.All)
            {
                TestGame.Gld.SceneUnit.SetAllFirstFlowStateCompleted();
            }
            else
            {
                TestGame.Gld.SceneUnit.SetFirstFlowStateCompleted(completed);
            }
        }

        // Whether one of the guide mask's strips covers the screen point (the mask's canvas spans the 1366 x 768
        // screen, centred on its origin).
        private static bool UnderMask(Vector2 screenPoint)
        {
            // Moves the point to the canvas origin. For example, the screen centre (683, 384)
            // becomes (0, 0) and the corner (1366, 768) becomes (683, 384).
            Vector2 p = screenPoint - new Vector2(683, 384);
            return GameObject.Find("MapCanvas/GuideMask").transform.Cast<Transform>().Any(strip =>
            {
                Vector2 size = ((RectTransform)strip).sizeDelta;
                Vector3 centre = strip.localPosition;
                // Each strip's localPosition is taken as its centre and its sizeDelta as its full
                // size, and a point on an edge counts as covered.
                return Mathf.Abs(p.x - centre.x) <= size.x / 2 && Mathf.Abs(p.y - centre.y) <= size.y / 2;
            });
        }

        // Presses the pointer and moves it along y 400 in 20 frames, without letting go.
        private static void HoldDrag(float fromX, float toX)
        {
            // i runs from 0 to 20 inclusive, so there are 21 frames. Each frame moves the pointer
            // by (toX - fromX) / 20; for -3000 to 1366 that is 218.3 px. The pointer stays down,
            // so callers release it with SetPointer(..., false).
            for (int i = 0; i <= 20; i++)
            {
                EngineHost.SetPointer(new Vector2(Mathf.Lerp(fromX, toX, i / 20f), 400), true);
                EngineHost.Step();
            }
        }

        [Fact]
        public void TheMapFliesInRunsTheFlowAndFliesBackFromABuilding()
        {
            TestGame.Start();
            // Before any time passes, the camera is far back, beyond z 60.
            Assert.True(CameraPos.z > 60f);

            // The 4.8 s and 5.1 s checks bracket the end of the fly-in: there is no age gate
            // impression before it, and exactly one impression plus the camera at rest after it.
            EngineHost.Run(4.8f);
            Assert.Empty(TestGame.Events("Age_Gate_Impression"));
            EngineHost.Run(0.3f);
            Assert.Equal(new Vector3(-1.75f, 4.4f, 36.4f), CameraPos);
            Assert.Single(TestGame.Events("Age_Gate_Impression"));
            Assert.Single(TestGame.Events("New_Client_in_Office_Impression {Office_Status: Office_locked}"));

            // Returning from the nail salon starts the map moved in, at z 28.2 and left of x -3,
            // and the camera then travels back to rest.
            TallenorMainController.EnterScene(TallenorSceneID.NailSalon);
            EngineHost.Step();
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            EngineHost.Step();
            Assert.Equal(28.2f, CameraPos.z, 1);
            Assert.True(CameraPos.x < -3f);
            // 2 s plus 1 s for every 10 units from the nail salon (x -6.5) to the rest place.
            EngineHost.Run(2.5f);
            // From x -6.5 to -1.75 is 4.75 units, so the trip takes 2 + 0.475 = 2.475 s, which the
            // 2.5 s run just covers.
            Assert.Equal(new Vector3(-1.75f, 4.4f, 36.4f), CameraPos);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DraggingPansTheCameraAlongX()
        {
            StartWithFlow(GameGLDFirstFlowState.All);
            EngineHost.Run(5.1f);

            EngineHost.Drag(new Vector2(900, 400), new Vector2(600, 400));
            EngineHost.Run(1f);

            // Nine moves of 30 pixels, then the inertia of the last one.
            Assert.Equal(-7.84f, CameraPos.x, 2);
            // z stays at its rest value of 36.4, so a drag pans only along x. The 300 px leftward
            // drag moved x from -1.75 to -7.84.
            Assert.Equal(36.4f, CameraPos.z, 3);
        }

        [Fact]
        public void PanningPastAnEdgeStopsAtTheLimitAndSpringsBack()
        {
            StartWithFlow(GameGLDFirstFlowState.All);
            EngineHost.Run(5.1f);

            // Long drags, held at their end: the pointer leaves the screen, as a mouse can.
            HoldDrag(-3000, 1366);
            // Held past the right edge, the camera stops at x 10.25. After release, 0.3 s brings
            // it back to -1.75.
            Assert.Equal(10.25f, CameraPos.x, 3);
            EngineHost.SetPointer(new Vector2(1366, 400), false);
            EngineHost.Run(0.3f);
            Assert.Equal(-1.75f, CameraPos.x, 3);

            // The mirror drag reaches -27.2 while held but settles at -15.2 after release, so the
            // held stop and the settled position differ on this side.
            HoldDrag(4366, 0);
            Assert.Equal(-27.2f, CameraPos.x, 3);
            EngineHost.SetPointer(Vector2.zero, false);
            EngineHost.Run(0.3f);
            Assert.Equal(-15.2f, CameraPos.x, 3);
        }

        [Fact]
        public void TappingABuildingMovesInAndEntersItsScene()
        {
            StartWithFlow(GameGLDFirstFlowState.All);
            TallenorUIButtonID clicked = TallenorUIButtonID.NULL;
            // clicked keeps the last button ID the map's click signal sent, and it stays NULL
            // until a building takes a tap.
            TallenorRoot.GetInstance<GameMapBtnClickSignal>().AddListener((btnId, pos) => clicked = btnId);

            EngineHost.Run(1f);
            // This tap at 1 s, during the fly-in, and the ground tap after it both leave Taps at
            // 0.
            EngineHost.Tap(NailSalonPoint);
            EngineHost.Run(4.1f);
            EngineHost.Tap(GroundPoint);
            Assert.Equal(0, Taps);

            EngineHost.Tap(NailSalonPoint);
            Assert.Equal(1, Taps);
            Assert.Equal(TallenorUIButtonID.Map_Btn_NailSalon, clicked);
            // The click particle is placed at the nail salon's world point, which is x -6.5, the
            // same x the return trip starts from.
            Assert.Equal(new Vector3(-6.5f, 6.6f, 20f), GameObject.Find("MapBtnParticle(Clone)").transform.position);
            EngineHost.Run(1.95f);
            // After 1.95 s the camera has moved in to z 28.2, and the scene switch follows within
            // the next 0.1 s.
            Assert.Equal(28.2f, CameraPos.z, 3);
            EngineHost.Run(0.1f);
            Assert.Equal(TallenorSceneID.NailSalon, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
        }

        [Fact]
        public void TheFlowLocksTheNextStepsBuildingBehindAMaskWithAHole()
        {
            // With only these two steps completed, the flow's next building is the dress-up
            // designer.
            StartWithFlow(GameGLDFirstFlowState.DailyBonus | GameGLDFirstFlowState.SpecialDelivery);

            // The dress-up step: the camera first pans to x -15.2, then the mask closes in.
            EngineHost.Run(7.7f);

            Assert.Equal(-15.2f, CameraPos.x, 3);
            // The four strips leave the designer building uncovered while the party building falls
            // under one of them.
            Assert.Equal(4, GameObject.Find("MapCanvas/GuideMask").transform.childCount);
            Vector3 designer2 = Camera.main.WorldToScreenPoint(GameObject.Find("Map_Btn_DressupDesigner2").transform.position);
            Vector3 party = Camera.main.WorldToScreenPoint(GameObject.Find("Map_Btn_DressupParty").transform.position);
            Assert.False(UnderMask(designer2));
            Assert.True(UnderMask(party));
            // Adding the screen centre undoes the canvas offset that UnderMask subtracts, which
            // puts the guide hand in screen pixels before it is compared with the designer's
            // point.
            Vector3 hand = GameObject.Find("GuideHand").transform.position + new Vector3(683, 384, 0);
            Assert.True(Vector2.Distance(hand, designer2) < 20f);

            EngineHost.Tap(designer2);
            EngineHost.Run(2.1f);
            Assert.Equal(TallenorSceneID.DressupDesigner2, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
        }

        [Fact]
        public void OnlyTheLockedBuildingTakesATapAndOnlyOnce()
        {
            // With only DailyBonus completed, the personal stylist is the building the flow leaves
            // open.
            StartWithFlow(GameGLDFirstFlowState.DailyBonus);
            EngineHost.Run(5.6f);

            EngineHost.Tap(ContestPoint);
            // The contest and nail salon taps make no sound, and the second personal-stylist tap
            // adds nothing to Taps either.
            EngineHost.Tap(NailSalonPoint);
            Assert.Equal(0, Taps);
            EngineHost.Tap(PersonalPoint);
            EngineHost.Tap(PersonalPoint);
            Assert.Equal(1, Taps);

            EngineHost.Run(2.1f);
            Assert.Equal(TallenorSceneID.PersonalStylist, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
        }
    }
}
