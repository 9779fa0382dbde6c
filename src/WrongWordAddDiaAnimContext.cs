/*
 * Carries a diamond count, a tween callback and an optional sorting layer name for a diamond award
 * animation, plus where it should go. The constructor without a position sets
 * IsUseCoinCanvasPosition true and leaves TargetPosition at zero. The one with a position stores
 * it and sets the flag false, so readers should check the flag first.
 */
using System;
using DG.Tweening;
using UnityEngine;
public class WrongWordAddDiaAnimContext : DialogContext
{
    public WrongWordAddDiaAnimContext(int diamonds, TweenCallback callback, String sortingLayerName = null, String from = null) : base(from)
    {
        Diamonds = diamonds;
        Callback = callback;
        SortingLayerName = sortingLayerName;
        IsUseCoinCanvasPosition = true;
    }
    public WrongWordAddDiaAnimContext(int diamonds, Vector3 targetPosition, TweenCallback callback, String sortingLayerName = null, String from = null) : base(from)
    {
        Diamonds = diamonds;
        TargetPosition = targetPosition;
        Callback = callback;
        SortingLayerName = sortingLayerName;
        IsUseCoinCanvasPosition = false;
    }

    public int Diamonds { get; protected set; }

    public bool IsUseCoinCanvasPosition { get; protected set; }

    public Vector3 TargetPosition { get; protected set; }

    public TweenCallback Callback { get; protected set; }

    public String SortingLayerName { get; protected set; }
}
