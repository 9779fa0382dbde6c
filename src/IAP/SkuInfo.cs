/*
 * Describes coin packs for in-app purchase and builds the fixed catalog. SkuManager.GetAllSkuInfos
 * creates six price packs with Index 1 to 6. Each sku is named "coin_N" from its rounded price,
 * and Reg.PlatformAPI is asked whether that sku removes ads. SkuInfo is a value type, so changing
 * a copy taken from the list leaves the list entry as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    public struct SkuInfo
    {
        public string Sku;
        public SkuType Type;
        public float Price;
        public float Extra;
        public int Amount;
        public SkuStateType State;
        public bool IsEnabled;
        public bool NoAds;
        public int Index;
        public bool HasResult;

        /// <summary>
        /// True only for a positive Extra; the 0.99 and 2.99 packs have 0 and report false.
        /// </summary>
        public bool HasExtra
        {
            get { return Extra > 0.0f; }
        }

        /// <summary>
        /// A negative Amount marks infinite coins; every pack built here has a positive Amount.
        /// </summary>
        public bool IsInfiniteCoins => this.Amount < 0;
    }

    /// <summary>
    /// Holds only static members. The list is built anew on every call, so each caller gets its own
    /// list.
    /// </summary>
    public class SkuManager : MonoBehaviour
    {
        public static List<SkuInfo> GetAllSkuInfos()
        {
            List<SkuInfo> result = new List<SkuInfo>();
            // Amounts follow whole price × 240 × (1 + Extra): 1 × 240 = 240, 5 × 240 × 1.1 = 1320,
            // 50 × 240 × 1.5 = 18000. State stays at its default except Hot on the 10 pack and
            // Best on the 50 pack, and HasResult is never set.
            result.Add(new SkuInfo()
            {
                Sku = GetSku(1),
                Type = SkuType.Price,
                Price = 0.99f,
                Extra = 0.0f,
                Amount = 240,
                NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(1)),
                IsEnabled = true,
                Index = 1
            });
            result.Add(new SkuInfo()
            {
                Sku = GetSku(3),
                Type = SkuType.Price,
                Price = 2.99f,
                Extra = 0.0f,
                Amount = 720,
                NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(3)),
                IsEnabled = true,
                Index = 2
            });
            result.Add(new SkuInfo()
            {
                Sku = GetSku(5),
                Type = SkuType.Price,
                Price = 4.99f,
                Extra = 0.1f,
                Amount = 1320,
                NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(5)),
                IsEnabled = true,
                Index = 3
            });
            result.Add(new SkuInfo()
            {
                Sku = GetSku(10),
                Type = SkuType.Price,
                Price = 9.99f,
                Extra = 0.2f,
                Amount = 2880,
                State = SkuStateType.Hot,
                NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(10)),
                IsEnabled = true,
                Index = 4
            });
            result.Add(new SkuInfo()
            {
                Sku = GetSku(20),
                Type = SkuType.Price,
                Price = 19.99f,
                Extra = 0.3f,
                Amount = 6240,
                NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(20)),
                IsEnabled = true,
                Index = 5
            });
            result.Add(new SkuInfo()
            {
                Sku = GetSku(50),
                Type = SkuType.Price,
                Price = 49.99f,
                Extra = 0.5f,
                Amount = 18000,
                State = SkuStateType.Best,
                NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(50)),
                IsEnabled = true,
                Index = 6
            });

            return result;
        }

        /// <summary>
        /// For example, GetSku(10) yields "coin_10".
        /// </summary>
        private static string GetSku(int value)
        {
            return string.Format("coin_{0}", value);
        }

        /// <summary>
        /// Returns the given sku string unchanged.
        /// </summary>
        private static string GetSku(string value)
        {
            return value;
        }
    }
}
