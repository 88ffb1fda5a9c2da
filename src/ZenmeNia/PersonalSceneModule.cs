/*
 * Registers the personal stylist scene's signals with the binder when the scene module initialises
 * its signals, and removes the same ones when it cleans them up. Each override calls the base
 * module's step before its own work.
 */
using Game;

namespace ZenmeNia
{
    // The personal stylist scene's own signals: the dress panel's and the evaluation's, the delivery's, the props' and
    // the idle prompt's.
    public class PersonalSceneModule : TallenorSceneModuleBase
    {
        /// <summary>
        /// Binds the thirteen signal types after the base step; each type added here needs a
        /// matching Unbind in CleanSignals, or it stays bound after cleanup.
        /// </summary>
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<GamePersonalRequestAddDressSignal>();
            Bind<GamePersonalUIShowOrHideDressPanelSignal>();
            Bind<GamePersonalUIShowOrHideEvaluationSignal>();
            Bind<GamePersonalUIEvaluationLikeSignal>();
            Bind<GamePersonalUIShowOrHideDressLeverSignal>();
            Bind<GamePersonalInitDressPanelSignal>();
            Bind<GamePersonalDeliveryItemFlyToDressPanel>();
            Bind<GamePersonalDressPanelGroupFillFullSignal>();
            Bind<GamePersonalSwitchToPropModeSignal>();
            Bind<GamePersonalInitPropPanelSignal>();
            Bind<GameSceneIdleSignal>();
            Bind<GameSceneIdleSetPosDataSignal>();
            Bind<GameSceneIdleRemovePosDataSignal>();
        }

        /// <summary>
        /// Unbinds the same thirteen types that InitSignals binds, in the same order, after the
        /// base cleanup.
        /// </summary>
        protected override void CleanSignals()
        {
            base.CleanSignals();
            Unbind<GamePersonalRequestAddDressSignal>();
            Unbind<GamePersonalUIShowOrHideDressPanelSignal>();
            Unbind<GamePersonalUIShowOrHideEvaluationSignal>();
            Unbind<GamePersonalUIEvaluationLikeSignal>();
            Unbind<GamePersonalUIShowOrHideDressLeverSignal>();
            Unbind<GamePersonalInitDressPanelSignal>();
            Unbind<GamePersonalDeliveryItemFlyToDressPanel>();
            Unbind<GamePersonalDressPanelGroupFillFullSignal>();
            Unbind<GamePersonalSwitchToPropModeSignal>();
            Unbind<GamePersonalInitPropPanelSignal>();
            Unbind<GameSceneIdleSignal>();
            Unbind<GameSceneIdleSetPosDataSignal>();
            Unbind<GameSceneIdleRemovePosDataSignal>();
        }
    }
}
