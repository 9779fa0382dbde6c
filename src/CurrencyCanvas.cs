/*
 * Shows a coin count and keeps a static registry of currency icon positions, so other code can ask
 * for a coin target point. OnCreate registers this instance's icon position unless IgnorePosition
 * is set, then forces a text refresh. OnDestroy removes the entry by instance ID. GetCoinPosition
 * returns the most recently registered position, or a point 50 pixels below the top center of the
 * screen when none is registered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyCanvas : MonoBehaviour
{
    [SerializeField]
    protected Image currencyImage;
    [SerializeField]
    protected Text countText;
    [SerializeField]
    protected int currentValue;
    [SerializeField]
    protected bool IgnorePosition;

    /// <summary>
    /// Shared by all instances. Each entry keeps the icon position as it was at registration and
    /// does not follow later moves.
    /// </summary>
    private static List<Pair> CoinPositions { get; set; }

    public void SetValue(int value, bool force = false)
    {
        // force redraws the text even when the value is unchanged, which OnCreate needs to show
        // the initial serialized value.
        if (this.currentValue != value || force)
        {
            this.currentValue = value;
            this.countText.text = FormatCoinCount();
        }
    }

    public int GetValue()
    {
        return currentValue;
    }

    public static Vector3 GetCoinPosition()
    {
        if (CoinPositions.IsNullOrEmpty())
            return Camera.main.ScreenToWorldPoint(new Vector3(
                Screen.width * 0.5f,
                Screen.height - 50));

        return CoinPositions.Last().position;
    }

    private void OnCreate()
    {
        if (null == CoinPositions)
        {
            CoinPositions = new List<Pair>();
        }
        if (!IgnorePosition)
        {
            CoinPositions.Add(new Pair()
            {
                instanceId = GetInstanceID(),
                position = currencyImage.transform.position
            });
        }
        SetValue(this.currentValue,true);
    }

    private string FormatCoinCount()
    {
        return this.currentValue.ToString();
    }

    private void OnDestroy()
    {
        if (!IgnorePosition && !CoinPositions.IsNullOrEmpty())
        {
            int instanceId = GetInstanceID();
            var oldIndex = CoinPositions.FindIndex(x => x.instanceId== instanceId);
            if (oldIndex >= 0)
            {
                CoinPositions.RemoveAt(oldIndex);
            }
            
        }

    }

    private class Pair
    {
        public int instanceId;
        public Vector3 position;

    }
}
