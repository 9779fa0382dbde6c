/*
 * Holds the coin balance in memory, loaded once from the "usr_coins" preference (100 if absent)
 * when the class is first used, and writes every change back. Add is the single path for balance
 * changes (Sub negates into it) and broadcasts the new total on the event bus. The free bomb and
 * hint counters live only in preferences, and their setters never call Save.
 */
using UnityEngine;
using Boo.Lang;
using Core.Event;

public static class CurrencyManager {
	static CurrencyManager() {
        CurrencyAmount = CPlayerPrefs.GetInt("usr_coins", 100);
	}

	public static int CurrencyAmount { get; private set; }

    // 增加金币统一接口
    public static void Add(int num, bool autoSave = true)
    {
        // A zero change skips both the write and the event.
        if (0 == num) return;

        CurrencyAmount += num; //不限数量

        CPlayerPrefs.SetInt("usr_coins", CurrencyAmount);
        if (autoSave) CPlayerPrefs.Save();
		
        Reg.EventBus.DispatchEvent("currency_amount_changed", CurrencyAmount);
    }

    // 减少金币
    public static void Sub(int num, bool autoSave = true)
    {
        // Sub(30) becomes Add(-30); nothing here stops the balance from dropping below zero.
        Add(-num, autoSave);
    }

	public static int GetFreeBombCount()
	{
		return CPlayerPrefs.GetInt("user_free_bomb_count", 5);
	}	

	public static int GetFreeHintCount()
	{
		return CPlayerPrefs.GetInt("user_free_hint_count", 0);
	}

	public static void SubFreeBomb()
	{
		// Uses the same default of 5 as GetFreeBombCount, so an unset key reads the same
		// everywhere; the first use stores 4.
		var freeBomb = CPlayerPrefs.GetInt("user_free_bomb_count", 5);
		CPlayerPrefs.SetInt("user_free_bomb_count",freeBomb-1 );
	}

	public static void AddFreeBomb(int num)
	{
		var freeBomb = CPlayerPrefs.GetInt("user_free_bomb_count", 5);
		CPlayerPrefs.SetInt("user_free_bomb_count", freeBomb + num);
	}

	public static void AddFreeHint(int num)
	{
		var freeHint = CPlayerPrefs.GetInt("user_free_hint_count", 0);
		CPlayerPrefs.SetInt("user_free_hint_count", freeHint + num);
	}
}
