/*
 * Runs the shop screen. Init fills up to four slots from the current stage's shop list, Select
 * describes a tapped slot, and Buy checks coins and asks for confirmation in a dialog before
 * calling user.BuyItem. The dialog callbacks read selected again, so it must stay set until a
 * dialog is answered. Player input is disabled throughout Buy and re-enabled in each branch when
 * its dialog closes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using App.Model.User;
using App.Model.Master;

public class ShopManager : EventManagerBase<ShopManager> {

	[SerializeField]
	private GameObject Content;
	[SerializeField]
	private Text Message;

	public ShopItem selected;

    public bool locked;
    public bool lookedAd;

	public void Init(){
		selected = null;
		Message.text = "いらっしゃい・・・";
        // While locked, the earlier stock stays and only the selection and greeting are reset;
        // stock and lookedAd are renewed only after locked goes back to false.
        if( locked ) return;

		// アイテム表示
		foreach( Transform obj in Content.transform ){
			Destroy( obj.gameObject );
		}

		List<Shop> shops = user.MasterStage.shops;
		// Shuffling and then taking the first four gives a random subset; a list of four or fewer
		// entries is shown in full.
		shops.Shuffle();

		Object resource = ResourceManager.ins.LoadResource( "InGame/Shop/Item" );
		int index = 0;
		foreach( Shop shop in shops ){
			if( index >= 4 )break;
			ShopItem si = Content.InstanciateWithInit<ShopItem>(resource);
			si.Init( shop.item );
			index++;
		}

        locked = true;
        lookedAd = false;
	}

	public void Select( ShopItem item ){
        audio.SE(SEType.Click,true,0.1f);
		if( item.soldout ){
			Message.text = "すまないが、売り切れだ。";
			return;
		}
		selected = item;
		// Item types other than these three leave the message unchanged.
		switch( item.item.type ){
			case ItemType.Weapon:
				Message.text = string.Format("{0}/攻撃力 {1}\n銀貨{2}枚で売ってやろう"
					,item.item.name
					,item.item.point
					,item.item.coin
				);
			break;
			case ItemType.Armor:
				Message.text = string.Format("{0}/防御力 {1}\n銀貨{2}枚で売ってやろう"
					,item.item.name
					,item.item.point
					,item.item.coin
				);
			break;
			case ItemType.Material:
				// The material text references only {0} and {2}, so point is passed but not
				// displayed.
				Message.text = string.Format("{0}/素材\n銀貨{2}枚で売ってやろう"
					,item.item.name
					,item.item.point
					,item.item.coin
				);
			break;
		}
	}

	public void Buy(){
		if( selected == null )return;
        audio.SE(SEType.Click,true,0.1f);
        inGameManager.InputEnable = false;
		// A price equal to the player's coins passes; only a higher price counts as short.
		if( selected.item.coin > user.coin ){
            // The ad is offered once per stock, because lookedAd is reset only when Init rebuilds
            // the slots. After a Yes, selected stays set so Buy can be tried again once the reward
            // arrives.
            if( !lookedAd ){
                DialogDescription dialog = new DialogDescription(){
                    text = "銀貨が足りないようだ。\n\nこの店の人間も大変なのだろう。\n動画視聴をオススメしてきた。\n\n見ても購入出来る保証は無いが\n見てみようか？\n\n※銀貨10枚〜15枚ランダム入手\nイベント中一回のみ",
                    onComplete = delegate(DialogResult result) {
                        if( result == DialogResult.Yes ){
                            ad.PlayReward( AdType.Shop );
                            lookedAd = true;
                        }else{
                            Message.text = "銀貨が足りないようだ";
                            selected = null;
                        }
                        AdDialogManager.ins.Close();
                        inGameManager.InputEnable = true;
                    }
                };
                AdDialogManager.ins.Open( dialog );
            }else{
                inGameManager.InputEnable = true;
                Message.text = "銀貨が足りないようだ";
                selected = null;
            }
			return;
        }
		// 素材
		if( selected.item.isMaterial ){
			string text = string.Format("{0}か。\n" +
					"銀貨{1}枚だが買うか？\n"+
					"所持数:{2}個",
				selected.item.name,
				selected.item.coin,
				user.materials.Num( selected.item.id )
			);
			DialogDescription dialog = new DialogDescription(){
				text = text,
				onComplete = delegate(DialogResult result) {
					if( result == DialogResult.Yes ){
                        Result res = user.BuyItem( selected.item );
                        if( !res.result ){
                            Message.text = res.message;
                        }else{
                            selected.Sale();
                            Message.text = "せいぜい長生きしな";
                            unit.Refresh();
                        }
                        // After a Yes the selection is cleared whether or not BuyItem succeeded; a
                        // No keeps it.
                        selected = null;
					}
					DialogManager.GetInstance().Close();
                    inGameManager.InputEnable = true;
				},
			};
			DialogManager.GetInstance().Open( dialog );
		}else{
			// 装備品
			Item after = selected.item;
			Item before;
			// Any item that is not a weapon is compared against the current armor.
			if( after.isWeapon ){
				before = user.Weapon;
			}else{
				before = user.Armor;
			}
			EquipDialogDescription dialog = new EquipDialogDescription(){
				user = user,
				before = before,
				after = after,
				type = after.type,
				from = EquipDialogFrom.BUY,
				onComplete = delegate(DialogResult result) {
					if( result == DialogResult.Yes ){
                        Result res = user.BuyItem( selected.item );
                        if( !res.result ){
                            Message.text = res.message;
                        }else{
                            selected.Sale();
                            Message.text = "せいぜい長生きしな";
                            unit.Refresh();
                        }
                        selected = null;
					}
					EquipDialogManager.GetInstance().Close();
                    inGameManager.InputEnable = true;
				}
			};
			EquipDialogManager.GetInstance().Open( dialog );
		}
	}
}
