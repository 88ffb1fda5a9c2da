/*
 * Checks start-up: a new game lands on the Map, and a view created later gets its injection before
 * OnRegister, which runs before AddListeners. It also checks that the NailSalon's bindings exist
 * only while that scene is played.
 */
using System;
using strange.extensions.injector.impl;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class StartTests
    {
        private class ProbeView : TabTale.GameView
        {
            [Inject]
            public GameGlobalData GlobalData { get; set; }

            /// <summary>
            /// Appends one entry per call, so the string keeps the call order.
            /// </summary>
            public string Calls = "";

            protected override void OnRegister()
            {
                // The bool prints as True once GlobalData has been injected.
                Calls += "OnRegister(" + (GlobalData != null) + ");";
            }

            protected override void AddListeners()
            {
                Calls += "AddListeners;";
            }
        }

        [Fact]
        public void StartingEntersTheMapAndViewsGetInjected()
        {
            TestGame.Start();

            Assert.Equal(TallenorSceneID.Map, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            Assert.Contains("Scene Map loaded", EngineHost.Log);
            ProbeView view = new GameObject("probe").AddComponent<ProbeView>();
            Assert.Equal("OnRegister(True);AddListeners;", view.Calls);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheNailSalonBindsItsModuleWhileItIsPlayed()
        {
            TestGame.Start();

            TallenorMainController.EnterScene(TallenorSceneID.NailSalon);
            Assert.NotNull(TallenorRoot.GetInstance<NailHideStateGuideSingal>());
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            // Leaving the salon removes its binding, while FrontSceneID still records the salon.
            Assert.Throws<InjectionException>(() => TallenorRoot.GetInstance<NailHideStateGuideSingal>());
            Assert.Equal(TallenorSceneID.NailSalon, TallenorRoot.GetInstance<GameGlobalData>().FrontSceneID);
        }
    }
}
