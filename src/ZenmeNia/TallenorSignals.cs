using strange.extensions.signal.impl;

namespace ZenmeNia
{
    // A tap on the screen (the touch gestures come from TallenorMainController).
    public class TapGestureSignal : Signal<TapGesture>
    {
    }

    // A styling scene's progress bar moved on.
    public class ProcessBarAddSignal : Signal
    {
    }
}
