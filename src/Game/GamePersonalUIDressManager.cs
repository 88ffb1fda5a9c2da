/*
 * Declares the signal types used by the personal dress scene. Each one only fixes the payload its
 * listeners receive: a bool for show/hide toggles and like results, a dress item or delivery item
 * to add or fly, a list of holders plus a flag to fill the dress panel, a list for the prop panel,
 * or no payload for the fill-full and prop-mode events.
 */
using ZenmeNia;
using UnityEngine;

namespace Game
{
    // dress
    public class GamePersonalRequestAddDressSignal : strange.extensions.signal.impl.Signal<GamePersonalUIDressItem> { }
    public class GamePersonalUIShowOrHideDressPanelSignal : strange.extensions.signal.impl.Signal<bool> { }
    public class GamePersonalUIShowOrHideEvaluationSignal : strange.extensions.signal.impl.Signal<bool> { }
    public class GamePersonalUIEvaluationLikeSignal : strange.extensions.signal.impl.Signal<bool> { }

    public class GamePersonalUIShowOrHideDressLeverSignal : strange.extensions.signal.impl.Signal<bool> { }

    public class GamePersonalInitDressPanelSignal : strange.extensions.signal.impl.Signal<System.Collections.Generic.List<TallenorRoleDressItemHolder>, bool> { }

    // 装备交互
    public class GamePersonalDeliveryItemFlyToDressPanel : strange.extensions.signal.impl.Signal<GamePersonalDeliveryItem> { }

    public class GamePersonalDressPanelGroupFillFullSignal : strange.extensions.signal.impl.Signal { }

    // prop
    public class GamePersonalSwitchToPropModeSignal : strange.extensions.signal.impl.Signal { }
    public class GamePersonalInitPropPanelSignal : strange.extensions.signal.impl.Signal<System.Collections.Generic.List<TallenorRoleDressHolder>> { }
}
