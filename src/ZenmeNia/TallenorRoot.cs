/*
 * Sets up the game's dependency-injection root. Constructing it stores the instance in a static
 * field. mapBindings, which the base Context invokes, registers each model, control and signal as
 * a singleton, so every consumer that injects a type gets the same instance. Binder and
 * GetInstance expose that binder to code outside injection, such as scene modules that bind and
 * unbind their own types.
 */
using Game;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using TabTale;
using UnityEngine;

namespace ZenmeNia
{
    // The root context: binds the models, controls and signals that the game injects.
    public class TallenorRoot : Context
    {
        /// <summary>
        /// Only the most recently constructed root is kept. Binder and GetInstance read through it,
        /// so calling either before any root exists throws a NullReferenceException.
        /// </summary>
        private static TallenorRoot s_Root;

        public TallenorRoot(MonoBehaviour view)
            : base(view)
        {
            s_Root = this;
        }

        internal static InjectionBinder Binder
        {
            get { return s_Root.injectionBinder; }
        }

        public static T GetInstance<T>(object name = null)
        {
            // Resolves through the shared binder. A non-null name selects a named binding, and
            // null asks for the unnamed one.
            return s_Root.injectionBinder.GetInstance<T>(name);
        }

        protected override void mapBindings()
        {
            // With ToSingleton, the binder hands out one shared instance per type, so state
            // written to a model in one place is what every other consumer reads.
            injectionBinder.Bind<GameGlobalData>().ToSingleton();
            injectionBinder.Bind<GameGLDControl>().ToSingleton();
            injectionBinder.Bind<GameRecordStateModel>().ToSingleton();
            injectionBinder.Bind<TallenorGlobalRecordModel>().ToSingleton();
            injectionBinder.Bind<TallenorStoreControl>().ToSingleton();
            injectionBinder.Bind<TallenorRoleControl>().ToSingleton();
            injectionBinder.Bind<GameMapData>().ToSingleton();
            injectionBinder.Bind<GameMapBtnClickSignal>().ToSingleton();
            // Interfaces are mapped to concrete types, so consumers inject IModalityManager or
            // ISocialService and receive the single ModalityManager or SocialService.
            injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton();
            injectionBinder.Bind<ISocialService>().To<SocialService>().ToSingleton();
            injectionBinder.Bind<NetworkCheck>().ToSingleton();
            injectionBinder.Bind<LeaderboardConfigModel>().ToSingleton();
            injectionBinder.Bind<AchievementsConfigModel>().ToSingleton();
            injectionBinder.Bind<RequestShowLeaderboardSignal>().ToSingleton();
            injectionBinder.Bind<RequestShowAchievementsSignal>().ToSingleton();
            injectionBinder.Bind<TallenorDressStateModel>().ToSingleton();
            injectionBinder.Bind<TallenorAdsControl>().ToSingleton();
            injectionBinder.Bind<TallenorAssetControl>().ToSingleton();
            injectionBinder.Bind<GamePersonalConfigData>().ToSingleton();

            // Signals must be singletons as well. A listener only hears dispatches made on the
            // same signal instance, so TallenorUINormalButton's listener on
            // TallenorUIButtonTriggerClickSignal is reached by any injected dispatcher.
            injectionBinder.Bind<GoldUpdateSignal>().ToSingleton();
            injectionBinder.Bind<DailyProgressSignal>().ToSingleton();
            injectionBinder.Bind<DailyProgressStateUpdateSignal>().ToSingleton();
            injectionBinder.Bind<ControlRewardItem>().ToSingleton();
            injectionBinder.Bind<GenerCoinGroundSignal>().ToSingleton();
            injectionBinder.Bind<UpdateRvStatusSignal>().ToSingleton();
            injectionBinder.Bind<RequestRewardedAdsSignal>().ToSingleton();
            injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton();
            injectionBinder.Bind<TallenorUIButtonClickSignal>().ToSingleton();
            injectionBinder.Bind<TallenorDressupItemBtnClickSignal>().ToSingleton();
            injectionBinder.Bind<ContestData>().ToSingleton();
            injectionBinder.Bind<DragGestureSignal>().ToSingleton();
            injectionBinder.Bind<TwoFingerDragGestureSignal>().ToSingleton();
            injectionBinder.Bind<TallenorPopupClosedSignal>().ToSingleton();
            injectionBinder.Bind<TallenorStoreUpdateStateSignal>().ToSingleton();
            injectionBinder.Bind<TapGestureSignal>().ToSingleton();
            injectionBinder.Bind<DownEventSignal>().ToSingleton();
            injectionBinder.Bind<UpEventSignal>().ToSingleton();
            injectionBinder.Bind<ProcessBarAddSignal>().ToSingleton();
            injectionBinder.Bind<TallenorUIButtonTriggerClickSignal>().ToSingleton();
        }
    }
}
