/*
 * Serializable save record holding the user, the highest stage reached and the list of purchased
 * item ids. A PurchaseSummary is built lazily from those ids and rebuilt whenever AddPurchaseId
 * adds a new id, so GetPurchaseSummary returns cached totals between purchases.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameSaveData
{
	public App.Model.User.User user;
	public int maxStageId;
	public List<int>purchaseIds = new List<int>();
	PurchaseSummary purchaseSummary;

	public GameSaveData(){
	}

	/// <summary>
	/// stageIdを渡して、maxStageIdよりも小さければ置き換える
	/// </summary>
	/// <param name="id">ステージID</param>
	public void SetMaxStageId(int id){
		// Only raises the value: passing an id equal to or below the current maximum leaves it
		// unchanged.
		if(maxStageId >= id){
			return;
		}
		maxStageId = id;
	}
	
	#region Purchase
	public bool HasPurchaseId(int id){
		// Find returns 0 when no element matches, so only a positive id that is in the list counts
		// as present.
		var result = purchaseIds.Find(x => x == id);
		return !ReferenceEquals(null, result) && result > 0;
	}
	
	public PurchaseSummary AddPurchaseId(int id){
		var newOne = false;
		if(!HasPurchaseId(id)){
			purchaseIds.Add(id);
			newOne = true;
		}
		// Rebuilds the summary when none exists yet or the list just grew; adding an id that is
		// already present returns the cached summary.
		if(ReferenceEquals(purchaseSummary, null) || newOne){
			GetPurchaseSummary(true);
		}
		return purchaseSummary;
	}
	
	public PurchaseSummary GetPurchaseSummary(bool force_init = false){
		if(ReferenceEquals(purchaseSummary, null) || force_init){
			purchaseSummary = new PurchaseSummary(purchaseIds);
		}
		return purchaseSummary;
	}
	#endregion
}

/// <summary>
/// Running totals of the effects of all purchased items.
/// </summary>
public class PurchaseSummary{
	public int hp;
	public int atk;
	public int def;
	public bool always_save;

	public PurchaseSummary(List<int> purchaseIds){
		Init(purchaseIds);
	}

	/// <summary>
	/// Resets every total before summing, so calling Init again with the same list gives the same
	/// result. For example, two HP_UP items with effect_param 10 and 5 give hp 15, and any
	/// ALWAYS_SAVE item sets always_save.
	/// </summary>
	public void Init(List<int> purchaseIds){
		hp = 0;
		atk = 0;
		def = 0;
		always_save = false;
		foreach(var id in purchaseIds){
			var purchaseItem = App.Model.Master.BaseList<App.Model.Master.PurchaseItem>.FindBy<int>("id", id);
			switch(purchaseItem.effect_type){
			case App.Model.Master.PurchaseItemEffectType.HP_UP:
				hp += purchaseItem.effect_param;
				break;
			case App.Model.Master.PurchaseItemEffectType.ATK_UP:
				atk += purchaseItem.effect_param;
				break;
			case App.Model.Master.PurchaseItemEffectType.DEF_UP:
				def += purchaseItem.effect_param;
				break;
			case App.Model.Master.PurchaseItemEffectType.ALWAYS_SAVE:
				always_save = true;
				break;
			}
		}
	}
}
