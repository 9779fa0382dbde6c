/*
 * Defines boost items and a lazily created GiftManager singleton that holds two fixed boost lists
 * and a list of level numbers. An id lookup searches the first list, then the second, and win-page
 * gifts are drawn at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostObject {
	public int Id;
	public string name;
	public string desc;
	public int days;
	public BoostObject(int id,string boostName,string boostDesc,int day) 
	{
		Id=id;
		name =boostName;
		desc =boostDesc;
		days =day;
	}	
}
public class GiftManager {
	//攻略关卡可升级列表
	public int[] canUpgradeLevels = new int[]{13,16,19,
												25,28,35,43,47,50,
												54,60,66,70,78,83,
												90,97,104};
	//比日记书礼品
	public List<BoostObject> BoostObjects1;
	//暗恋日记礼品
	public List<BoostObject> BoostObjects2;
	
	/// <summary>
	/// Private, so the only instance is the one Instance creates on first access; creation uses no
	/// locking.
	/// </summary>
	private GiftManager()
	{
		BoostObjects1 = new List<BoostObject>();
		BoostObjects2 = new List<BoostObject>();
		
		// Ids must be unique across both lists, because GetboostObjectbyId returns a match from
		// the first list before it checks the second.
		BoostObjects1.Add(new BoostObject(1, "toothbrush", "10", 10));
		BoostObjects1.Add(new BoostObject(2, "toothpaste", "10", 10));
		BoostObjects1.Add(new BoostObject(3, "towel", "10", 10));
		
		BoostObjects2.Add(new BoostObject(4, "water", "10", 10));
		BoostObjects2.Add(new BoostObject(5, "cola", "10", 10));
	}
	
	public static GiftManager Instance{
		get{
			if(instance == null){
				instance =new GiftManager();
			}
			return instance;
		}
	}
	
	public BoostObject GetboostObjectbyId(int id)
	{
		BoostObject boost = Instance.GetBoostObject1(id);
		if(boost == null)
			boost = Instance.GetBoostObject2(id);
		
		return boost;
	}
	
	public BoostObject GetBoostObject1 (int id)
	{	
		// List.Find returns null when no id matches.
		return BoostObjects1.Find(r=>r.Id ==id);
	}
	
	public BoostObject GetBoostObject2 (int id)
	{
		return BoostObjects2.Find(r=>r.Id ==id);
	}
	
	public int GetRandomBoostObjct1()
	{
		return 1;
	}
	
	public int GetRandomBoostObjct2()
	{
		return 2;
	}
	
	/// <summary>
	/// Gets the winpage gift type.
	/// </summary>
	/// <returns>The winpage gift type.</returns>
	public GiftType GetWinpageGiftType(){
		// Range(0,100) yields 0 to 99: values 0 to 67 (68%) go to the spin draw, and 68 to 99 give
		// Coin_25.
		int num = Random.Range(0,100);
		
		if(num < 68){
			return GetRandomSpinType();
		}else if(num< 100){
			return GiftType.Coin_25;
		}else{
			return GiftType.Coin_25;
		}
	}
	
	private GiftType GetRandomSpinType()
	{
		// The integer Range(0,2) excludes 2, so 0 and 1 each come up half the time; overall,
		// Hint_1 and Bomb_1 are each about 34% and Coin_25 is 32%.
		int num = Random.Range(0,2);
		return num == 1 ? GiftType.Hint_1 : GiftType.Bomb_1;
	}
	
	private static GiftManager instance = null;
}
