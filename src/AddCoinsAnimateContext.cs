using UnityEngine;
using DG.Tweening;

/// <summary>
/// Context for a coin-adding dialog; Callback is a DOTween callback and SortingLayerName may be
/// null.
/// </summary>
public class AddCoinsAnimateContext : DialogContext
{
    /// <summary>
    /// sortingLayerName and from default to null.
    /// </summary>
    public AddCoinsAnimateContext(int coins, bool isShowText,bool isShowBg,TweenCallback callback, string sortingLayerName = null, string from = null)
        : base(from)
    {
        Coins = coins;
        Callback = callback;
        SortingLayerName = sortingLayerName;
        IsShowText = isShowText;
        IsShowBg = isShowBg;
    }

    /// <summary>
    /// Gets the num of coins.
    /// </summary>
    /// <value>The coins.</value>
    public int Coins
    {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the callback of this Quest.
    /// </summary>
    /// <value>The callback.</value>
    public TweenCallback Callback
    {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the name of the sorting layer.
    /// </summary>
    /// <value>The name of the sorting layer.</value>
    public string SortingLayerName
    {
        get;
        protected set;
    }

    public bool IsShowText
    {
        get;
        protected set;
    }

    public bool IsShowBg
    {
        get;
        protected set;
    }

}
