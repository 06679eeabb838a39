/*
 * Holds the player's state: level and exp, stage progress, coins, equipped item ids, materials, HP
 * bet costs and the alchemy timer. hpMax, atk and def combine base values with weapon and armor
 * points and the purchase summary. They read whatever summary UpdatePurchaseSummary last stored.
 * Actions charge coins or HP and report through Result. NextStage and TrySave write the user into
 * GameManager.saveData and call Save.
 */
using UnityEngine;
using App.Model.Master;

namespace App.Model.User
{
	/// <summary>
	/// プレイヤー
	/// </summary>
	[System.Serializable]
	public class User : PlayerBase
	{
		/// <summary>
		/// 経験値
		/// </summary>
		/// <value>The exp.</value>
		public int exp;

		/// <summary>
		/// レベル
		/// </summary>
		/// <value>The lv.</value>
		public int lv = 1;

		/// <summary>
		/// 発見された数
		/// </summary>
		public int prg = 1;

		/// <summary>
		/// ステージ
		/// </summary>
		public int stage_id = 1;

		/// <summary>
		/// 銀貨
		/// </summary>
		/// <value>The gold.</value>
		public int coin = 10;

		/// <summary>
		/// The base part of hpMax. Each level-up adds to it and each HP bet subtracts from it.
		/// </summary>
		public int base_hpMax = 20;
		public int base_atk;
		public int base_def;

		/// <summary>
		/// 装備武器
		/// </summary>
		/// <value>The weapon.</value>
		public int weapon_id = 1;

		/// <summary>
		/// 装備防具
		/// </summary>
		/// <value>The armor.</value>
		public int armor_id = 1;

		/// <summary>
		/// 使用素材
		/// </summary>
		public Materials materials = new Materials();

		/// <summary>
		/// 攻撃アップにかかるコスト
		/// </summary>
		public int atk_up_cost = 1;

		/// <summary>
		/// 防御アップにかかるコスト
		/// </summary>
		public int def_up_cost = 1;

		/// <summary>
		/// 回復してもらうにかけるコスト
		/// </summary>
		public int recovery_cost = 1;

		/// <summary>
		/// Each successful attack or defense bet raises its own cost by this amount, so the cost
		/// goes 1, 3, 5 and so on.
		/// </summary>
		public const int COST_EVERY_UP = 2;

		/// <summary>
		/// Allows a single TryRevive until NextStage clears it.
		/// </summary>
		public bool revived;

		/// <summary>
		/// Zero means no alchemy is running, and IsDoingAlchemy tests exactly that.
		/// </summary>
		public int alchemy_id;

		/// <summary>
		/// The end timestamp stored as decimal text and parsed with Convert.ToUInt32. It is null
		/// when no alchemy is running.
		/// </summary>
		public string alchemy_end_time;

		protected PurchaseSummary puchaseSummary;

		public User()
		{
			name = "ソフィア";
			hp = 20;
			this.base_hpMax = 20;
			// The player starts with one each of material ids 1, 2 and 3.
			this.materials.Add( 1 , 1);
			this.materials.Add( 2 , 1);
			this.materials.Add( 3 , 1);
		}

		#region プレイヤー必須実装

		/// <summary>
		/// HPマックス
		/// </summary>
		/// <value>The hp max.</value>
		public override int hpMax
		{
			get{
				// The purchase summary bonus is added on top of base_hpMax.
				return this.base_hpMax + this.puchaseSummary.hp;
			}
		}

		/// <summary>
		/// 実際の攻撃力
		/// </summary>
		/// <value>The real atk.</value>
		public override int atk
		{
			get{
				// The weapon's float point is truncated by the cast, so 3.7 counts as 3. weapon_id
				// must exist among the Weapon items, or Weapon.point cannot be read.
				return (int) this.Weapon.point + this.base_atk + this.puchaseSummary.atk;
			}
		}

		/// <summary>
		/// 実際の防御力
		/// </summary>
		/// <value>The real atk.</value>
		public override int def
		{
			get{
				// Adds armor points, base defense and the purchase bonus. The armor's point is
				// truncated the same way as the weapon's.
				return (int) this.Armor.point + this.base_def + this.puchaseSummary.def;
			}
		}
		#endregion

		/// <summary>
		/// 基礎攻撃力(装備品を含まない)
		/// </summary>
		public int baseAtk
		{
			get{
				// The same sum as atk but without the weapon, as used for display of growth from
				// bets and purchases.
				return this.base_atk + this.puchaseSummary.atk;
			}
		}

		/// <summary>
		/// 基礎防御力(装備品を含まない)
		/// </summary>
		public int baseDef
		{
			get{
				return this.base_def + this.puchaseSummary.def;
			}
		}

		#region API

		/// <summary>
		/// 課金計算の更新
		/// </summary>
		public void UpdatePurchaseSummary()
		{
			// Reads the purchase summary again from the save data. Needs a live GameManager, since
			// the GameManager property returns null without one.
			puchaseSummary = this.GameManager.saveData.GetPurchaseSummary( false );
		}

		public bool CanAlwaysSave
		{
			get{ return this.puchaseSummary.always_save;}
		}

		/// <summary>
		/// 現在ステージ
		/// </summary>
		public Stage MasterStage
		{
			get{
				return BaseList<Stage>.FindBy<int>( "id" ,  this.stage_id );
			}
		}

		/// <summary>
		/// レベルの設定
		/// </summary>
		public Level MasterLevel
		{
			get{
				return BaseList<Level>.FindBy<int>( "level" , this.lv );
			}
		}

		/// <summary>
		/// 次のレベルまで必要な経験値
		/// </summary>
		/// <value>The level few exp.</value>
		public int NextExp
		{
			get
			{
				return Levels.GetNextExp( this.lv );
			}
		}

		/// <summary>
		/// 装備中のひ武器データ
		/// </summary>
		public Item Weapon
		{
			get{ return Items.Find( ItemType.Weapon , this.weapon_id );}
		}

		/// <summary>
		/// 装備中の防具
		/// </summary>
		public Item Armor
		{
			get{
				return Items.Find( ItemType.Armor , this.armor_id );}
		}

		/// <summary>
		/// 現在ステージの発見数
		/// </summary>
		public int MaxProgress
		{ 
			get
			{
				return MasterStage.progress;
			}
		}
		public bool IsLastStage
		{ 
			get{ 
				// True when no stage row has the next id, so NextStage then keeps stage_id where
				// it is.
				return !BaseList<Stage>.Exists<int>( "id" , stage_id + 1 );
			}
		}

		/// <summary>
		/// ボスが現れているか
		/// </summary>
		/// <value><c>true</c> if this instance is appeared boss; otherwise, <c>false</c>.</value>
		public bool IsAppearBoss{ get{ return this.MaxProgress <= this.prg; } }
		/// <summary>
		/// Uses &lt;= so HP above hpMax, which can follow a purchase summary change, also counts as
		/// full.
		/// </summary>
		public bool IsHpFull{ get{ return this.hpMax <= this.hp; } }

		/// <summary>
		/// 錬金中アイテム
		/// </summary>
		public Item AlchemyItem
		{
			get{
				// Returns null whenever alchemy_id is 0, without doing the master lookup.
				if ( !IsDoingAlchemy )
				{
					return null;
				}
				return Alchemy.item;
			}
		}

		/// <summary>
		/// 錬金
		/// </summary>
		public Alchemy Alchemy
		{
			get{
				if ( !IsDoingAlchemy )
				{
					return null;
				}
				return BaseList<Alchemy>.FindBy<int>( "id" , this.alchemy_id );
			}
		}

		/// <summary>
		/// 錬金中錬金中
		/// </summary>
		public bool IsDoingAlchemy
		{
			get{
				return alchemy_id != 0;
			}
		}

		/// <summary>
		/// 錬金終了かどうか
		/// </summary>
		public bool IsEndAlchemy
		{
			get{
				if ( !IsDoingAlchemy )
				{
					return false;
				}
				// Compares the parsed end time with the current timestamp. Returns false when
				// nothing is running.
				return System.Convert.ToUInt32( this.alchemy_end_time ) <= Util.GetTimeStamp();
			}
		}

		/// <summary>
		/// 錬金終了までの時間
		/// </summary>
		public string AlchemyRemainTime
		{
			get{
				if ( this.alchemy_end_time == null )
				{
					return null;
				}
				if ( !IsDoingAlchemy )
				{
					return null;
				}
				// The subtraction is done in long and clamped at 0 before the cast, so a finished
				// timer shows 00:00. A remainder of 125 gives "時間 02:05".
				uint remain =(uint)System.Math.Max( (long)System.Convert.ToUInt32( this.alchemy_end_time ) - Util.GetTimeStamp() , 0 );
				return string.Format("時間 {0:D2}:{1:D2}", remain / 60 , remain % 60 );
			}
		}
		public GameManager GameManager
		{
			get{
				// Returns null when the GameManager singleton does not exist. NextStage and
				// TrySave dereference the result directly.
				if (SingletonMonoBehaviour<GameManager>.IsNull)
				{
					return null;
				}
				return SingletonMonoBehaviour<GameManager>.GetInstance();
			}
		}

		/// <summary>
		/// 錬金
		/// </summary>
		public bool TryAlchemy( AlchemyGroup group , AlchemySelectItem item1 , AlchemySelectItem item2 )
		{
			// Both the coin check and the material check pass before anything is spent, so a
			// refusal leaves the state untouched.
			if ( coin < group.param.coin )
			{
				return false;
			}
			if ( !item1.hasItem || !item2.hasItem )
			{
				return false ;
			}
			coin -= group.param.coin;
			// Consumes the selected counts without checking the return values of Use.
			materials.Use( item1.itemId , item1.selectedItem.num );
			materials.Use( item2.itemId , item2.selectedItem.num );
			// The resulting alchemy is drawn from the group right away. Only its id and an end
			// time of now plus group.param.time seconds are stored.
			this.alchemy_id = group.Lot().id;
			alchemy_end_time = Util.GetTimeStampAddSeconds( group.param.time ).ToString();
			return true;
		}

		/// <summary>
		/// 錬金に失敗した場合の素材取得
		/// </summary>
		public AlchemyScrapResult TryAlchemyScrap()
		{
			var result = new AlchemyScrapResult();
			if (!IsDoingAlchemy)
			{
				return result;
			}
			// Without enough coins, the empty result is returned with result false and the alchemy
			// keeps running.
			if( coin < this.Alchemy.scrap_cost )
			{
				return result;
			}
			coin -= this.Alchemy.scrap_cost;
			foreach( var scrap in this.Alchemy.scraps.list )
			{
				materials.Add( scrap.item_id , scrap.num );
				// Stores the inventory entry itself, so its num is the new total, while num_detail
				// holds only the amount added. An item_id repeated among the scraps makes the
				// dictionary Add throw.
				result.list.Add( materials.Find( scrap.item_id ) );
				result.num_detail.Add( scrap.item_id , scrap.num );
			}
			// Ends the alchemy after the scraps are paid out.
			FinishAlchemy();
			result.result = true;
			return result;
		}

		/// <summary>
		/// 錬金終了処理
		/// </summary>
		public void FinishAlchemy()
		{
			// Reports the alchemy id before it is cleared, so this call has to stay ahead of the
			// reset.
			SingletonMonoBehaviour<IgaworksManager>.ins.Alchemy( this.alchemy_id );
			alchemy_id = 0;
			alchemy_end_time = null;
		}

		public void ShortingAlchemy( uint time )
		{
			// Moves the end time earlier by time, in the same units as the timestamp.
			// alchemy_end_time must hold a parsable value.
			uint val = System.Convert.ToUInt32( alchemy_end_time) - time;
			alchemy_end_time = val.ToString();
		}

		/// <summary>
		/// 新しいところに歩いた
		/// </summary>
		public void StepProgress()
		{ 
			// Advances one step and caps prg at the stage's progress value, where IsAppearBoss
			// becomes true.
			if ( (prg += 1) >= MaxProgress )
			{
				prg = MaxProgress;
			}
		}

		public void BackProgress()
		{
			// Steps back 15 and never goes below 1, so a prg of 10 becomes 1.
			prg -= 15;
			if ( prg < 1 )
			{
				prg = 1;
			}
		}

		/// <summary>
		/// 次のステージへ
		/// </summary>
		public bool NextStage()
		{
			// The stage can only advance after the boss has appeared.
			if ( !IsAppearBoss ) 
			{
				return false;
			}
			this.prg = 1;
			this.revived = false;
			// The clear is reported with the stage id before it is incremented.
			SingletonMonoBehaviour<IgaworksManager>.ins.StageClear( this.stage_id );
			if ( !IsLastStage )
			{
				this.stage_id++;
			}
			// Records the possibly new stage id, stores this user in the save data and writes it
			// out.
			this.GameManager.saveData.SetMaxStageId( this.stage_id );
			this.GameManager.saveData.user = this;
			this.GameManager.Save();
			return true;
		}

		public void AddExp( int exp )
		{
			this.exp += exp;
		}

		public void AddCoin( int coin )
		{
			this.coin += coin;
		}

		public void ChangeWeapon( int id )
		{ 
			this.weapon_id = id;
		}

		public void ChangeArmor( int id )
		{ 
			this.armor_id = id;
		}

		public void ChangeEquip( Item item )
		{ 
			// Only weapons and armor are equipped; any other item type is ignored here.
			switch( item.type )
			{
			case ItemType.Weapon:
				this.ChangeWeapon( item.id );		
				break;
			case ItemType.Armor:
				this.ChangeArmor( item.id );		
				break;
			}
		}

		public Result BuyItem( Item item )
		{
			Result result = new Result();
			if ( coin < item.coin )
			{
				result.message = "銀貨が足りないようだ";
				return result;
			}

			coin -= item.coin;

			// A material adds one to the inventory count. Any other item replaces the equipped
			// weapon or armor of its type.
			if ( item.isMaterial )
			{
				this.materials.Add( item.id );
			}
			else
			{
				ChangeEquip( item );
			}
			result.result = true;
			result.message = "せいぜい長生きしな";

			return result;
		}

		public Result TryLevelUp( bool analyze = true )
		{
			// At most one level is gained per call, even when exp already reaches several levels
			// higher. Each extra level needs another call.
			var next = Levels.CheckReachLevel( exp );
			var result = new Result();
			if ( next > lv )
			{
				result.result = true;
				//レベルアップしたとーーーーーーーーー
				lv ++;

				//HPアップ
				var param = this.MasterLevel.LotAddHp();
				// The same gain goes into hp and into base_hpMax, so the HP missing before the
				// level-up stays missing after it.
				hp += param;

				//超上昇はベース側に入れておく
				this.base_hpMax += param;
				result.param = param;
				result.message = string.Format( "{0}はレベルが上がった。\nHPが {1} ポイント増えた。" , name , param );

				if ( analyze )
				{
					SingletonMonoBehaviour<IgaworksManager>.ins.Levelup( this.lv );
				}

			}
			return result;
		}

		/// <summary>
		/// レベルをMAXまであげる
		/// </summary>
		public Result TryLevelUpMax()
		{
			Result result = new Result();
			while (true)
			{
				// Analytics reporting is turned off while looping. The returned Result comes from
				// the final call, which did not level up, so its result is false.
				result = this.TryLevelUp( false );
				if (!result.result)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// ターゲットレベルの経験値まで勧める
		/// </summary>
		/// <param name="lv">Lv.</param>
		public void TryTargetLevel( int lv )
		{
			while ( this.lv < lv )
			{
				// Overwrites exp with the cumulative threshold of the next level instead of adding
				// to it. The loop stops when a level-up fails, which covers the top level, where
				// GetNextExp returns 0.
				this.exp = Levels.GetNextExp( this.lv );
				if ( !this.TryLevelUp( false ).result )
				{
					break;
				}
			}
		}
		/// <summary>
		/// 宿
		/// </summary>
		public Result TryInn()
		{ 
			var level = this.MasterLevel;
			var result = new Result();
			// The coin check runs first, so a player who is short of coins sees that message even
			// at full HP.
			if ( coin < level.inn_coin )
			{
				result.message = "銀貨が足りない";
				return result;
			}
			if ( this.IsHpFull )
			{
				result.message = "HPは最大だ";
				return result;
			}
			// Coins are only charged after the HP-full refusal, so a refused visit costs nothing.
			this.FullRecovery();
			coin -= level.inn_coin;
			result.result = true;
			result.message = "HPが全回復した";
			return result;
		}

		/// <summary>
		/// 蘇生
		/// </summary>
		public bool TryRevive()
		{
			// Only one revive is allowed until NextStage resets revived.
			if ( this.revived )
			{
				return false;
			}
			FullRecovery();
			this.revived = true;
			return true;
		}

		/// <summary>
		/// 全回復
		/// </summary>
		public void FullRecovery()
		{
			// When hp is already at or above hpMax it is left as it is, so the value is never
			// lowered.
			if ( this.IsHpFull )
			{
				return;
			}
			this.hp = this.hpMax;
		}

		/// <summary>
		/// セーブ
		/// </summary>
		public Result TrySave()
		{
			var level = this.MasterLevel;
			var result = new Result();
			// Players whose purchase summary grants always_save skip the coin charge.
			if ( !CanAlwaysSave )
			{
				if ( coin < level.save_coin )
				{
					result.message = "銀貨が足りない";
					return result;
				}
				coin -= level.save_coin;
			}

			this.GameManager.saveData.user = this;
			this.GameManager.Save();

			result.result = true;
			result.message = "セーブした";
			return result;
		}

		/// <summary>
		/// 食事する(HP3〜8回復)
		/// </summary>
		public Result TryCoinRecovery()
		{
			var level = this.MasterLevel;
			var result = new Result();
			if ( coin < 1 )
			{
				result.message = "銀貨が足りない";
				return result;
			}
			if ( this.IsHpFull )
			{
				result.message = "HPは最大だ";
				return result;
			}
			// The upper bound of UnityEngine.Random.Range for ints is exclusive, so the roll is 3
			// to 8. The message reports the roll even when the hpMax cap keeps part of it from
			// taking effect.
			int rnd = UnityEngine.Random.Range( 3 , 9 );
			hp = UnityEngine.Mathf.Min( hp + rnd , this.hpMax );

			coin--;
			result.result = true;
			result.message = string.Format( "HPが {0} ポイント回復した" , rnd );
			return result;
		}

		/// <summary>
		/// 掛け率アップできるかどうか
		/// </summary>
		/// <returns><c>true</c>, if bet HP was caned, <c>false</c> otherwise.</returns>
		public bool CanBetHp( int cost )
		{
			// hpMax must stay above the cost, so a bet never drops it below 1. With hpMax 20, a
			// cost of 19 is allowed and a cost of 20 is refused.
			return this.hpMax > cost;
		}

		/// <summary>
		/// 体力にかけて攻撃力アップ
		/// </summary>
		/// <returns><c>true</c>, if bet HP was tryed, <c>false</c> otherwise.</returns>
		public bool TryBetHp( int cost )
		{
			if ( !CanBetHp( cost ) )
			{
				return false;
			}
			this.base_hpMax -= cost;
			// Brings current HP down under the new, lower maximum.
			this.hp = UnityEngine.Mathf.Min( this.hp , this.hpMax );
			return true;
		}

		/// <summary>
		/// 体力にかけて攻撃力アップ
		/// </summary>
		/// <returns><c>true</c>, if bet HP was tryed, <c>false</c> otherwise.</returns>
		public bool TryBetAtkUp()
		{
			if ( !TryBetHp( atk_up_cost ) )
			{
				return false;
			}
			// With atk_up_cost 1, the first bet takes 1 max HP for +1 attack and raises the next
			// cost to 3.
			++base_atk;
			atk_up_cost += User.COST_EVERY_UP;
			return true;
		}

		public bool CanBetAtkUp()
		{
			return this.CanBetHp( this.atk_up_cost );
		}

		/// <summary>
		/// 体力に掛けて防御力アップ
		/// </summary>
		/// <returns><c>true</c>, if bet HP def up was tryed, <c>false</c> otherwise.</returns>
		public bool TryBetDefUp()
		{
			if ( !TryBetHp( def_up_cost ) )
			{
				return false;
			}
			// Works the same way as the attack bet, with its own separate cost counter.
			++base_def;
			def_up_cost += User.COST_EVERY_UP;
			return true;
		}

		public bool CanBetDefUp()
		{
			return this.CanBetHp( this.def_up_cost );
		}

		/// <summary>
		/// 体力に掛けて回復
		/// </summary>
		/// <returns><c>true</c>, if bet HP recovery was tryed, <c>false</c> otherwise.</returns>
		public bool TryBetHpRecovery()
		{
			// Refused when HP is already full, so max HP is not spent for nothing.
			if ( !this.CanBetHpRecovery() )
			{
				return false;
			}
			if ( !TryBetHp( recovery_cost ) )
			{
				return false;
			}
			
			// Heals to the maximum that the bet has just lowered.
			FullRecovery();
			return true;
		}

		public bool CanBetHpRecovery()
		{
			// Both conditions must hold: the cost must be affordable from hpMax, and some HP must
			// be missing.
			return this.CanBetHp( this.recovery_cost ) && this.hpMax > this.hp;
		}

		#endregion
	}
}
