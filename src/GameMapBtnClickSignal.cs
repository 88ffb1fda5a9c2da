using Game;
using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// A building on the map was tapped: its button id and its world position.
/// </summary>
public class GameMapBtnClickSignal : Signal<TallenorUIButtonID, Vector3>
{
}
