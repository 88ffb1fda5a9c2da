using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
    // The gold readout: an amount of coins that arrived (false), or (0, true) when a popup that paid coins closes.
    public class GoldUpdateSignal : Signal<int, bool>
    {
    }

    // The daily bonus day offered (1..7) and whether today's gift is still available; the day markers show it.
    public class DailyProgressSignal : Signal<int, bool>
    {
    }

    // Today's gift was claimed on this day; its marker ticks.
    public class DailyProgressStateUpdateSignal : Signal<int>
    {
    }

    // Switches the gift boxes not yet opened pickable or not.
    public class ControlRewardItem : Signal<bool>
    {
    }

    // A coin pile of that many coins to build on a gift box.
    public class GenerCoinGroundSignal : Signal<Transform, int>
    {
    }

    // A dress-up item was put on or taken off.
    public class TallenorDressupItemBtnClickSignal : Signal<TallenorDressupItemButton>
    {
    }

    // A finger went down on or up from the screen, or dragged it.
    public class DownEventSignal : Signal<FingerDownEvent>
    {
    }

    public class UpEventSignal : Signal<FingerUpEvent>
    {
    }

    public class DragGestureSignal : Signal<DragGesture>
    {
    }

    // Two fingers dragged the screen.
    public class TwoFingerDragGestureSignal : Signal<DragGesture>
    {
    }

    // Whether a rewarded video is ready may have changed.
    public class UpdateRvStatusSignal : Signal
    {
    }

    // Asks for a rewarded video for the element named.
    public class RequestRewardedAdsSignal : Signal<GameElementData>
    {
    }

    // The answer to a rewarded video request: whether it was watched to the end, for the element asked.
    public class RewardedAdResultSignal : Signal<bool, GameElementData>
    {
    }

    // The stylist's side remark of that type is shown, or hidden again.
    public class AsideShowSignal : Signal<AsideType>
    {
    }

    public class AsideHideSignal : Signal<bool>
    {
    }

    // A makeup category's tab was chosen: its items are listed.
    public class MakeupCategoryClickSignal : Signal<MakeupCategoryButton>
    {
    }

    // Coins dropped for the player to collect (count, total, a callback with each one's value): the fans' stars under
    // another name, one signal.
    public class GoldCreateAddStarSignal : FansCreateAddStarSignal
    {
    }

    // The dropped stars still lying there fly to their target at once.
    public class GameCollectStarSignal : Signal
    {
    }
}
