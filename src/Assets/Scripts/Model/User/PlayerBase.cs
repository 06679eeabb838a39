using App.Model.Master;

namespace App.Model.User
{
	/// <summary>
	/// プレイヤー基底
	/// モンスター判定の場合と明確に区別する場合で作っておく
	/// </summary>
	[System.Serializable]
	public abstract class PlayerBase
	{
		public int id;

		/// <summary>
		/// 名前
		/// </summary>
		public string name;

		/// <summary>
		/// HP
		/// </summary>
		public int hp;

		/// <summary>
		/// 最大HP
		/// </summary>
		/// <value>The hp max.</value>
		public abstract int hpMax{get;}

		/// <summary>
		/// 攻撃力
		/// </summary>
		public abstract int atk{get;}

		/// <summary>
		/// 防御力
		/// </summary>
		public abstract int def{get;}


		protected PlayerBase(){}

		/// <summary>
		/// Any hp at or below zero counts as dead.
		/// </summary>
		public bool IsDead{get{ return this.hp <= 0; }}

		/// <summary>
		/// ダメージを受ける
		/// </summary>
		public int Damage( int atk , int ratio = 1)
		{
			// atk 10 against def 4 gives 6, and ratio 2 makes it 12.
			int damage = atk - this.def;
			if ( damage <= 0 )
			{
				// The int overload of Random.Range excludes its upper bound, so rand is 0 or 1. A
				// fully blocked hit deals 1 half the time, or always when ratio is above 1.
				int rand = UnityEngine.Random.Range( 0 , 2 );
				if ( rand == 0 || ratio > 1)
				{
					damage = 1;
				}
				else
				{
					damage = 0;
				}
			}
			damage *= ratio;
			// hp stops at 0, but the returned damage is the full amount, not the hp actually lost.
			hp = UnityEngine.Mathf.Max( hp - damage , 0 );
			return damage;
		}
	}

	/// <summary>
	/// エネミー
	/// </summary>
	[System.Serializable]
	public class Enemy:PlayerBase
	{
		public App.Model.Master.Enemy master;
		public App.Model.Master.StageEnemy detail;

		public Enemy( App.Model.Master.StageEnemy data )
		{
			// Name and hp are copied from the Enemy master found by enemy_id, so the enemy starts
			// at full hp.
			this.master = App.Model.Master.BaseList<App.Model.Master.Enemy>.FindBy<int>( "id" , data.enemy_id );
			this.detail = data;

			id = data.enemy_id;
			name = master.name;
			hp = master.hp;
		}

		#region プレイヤー実装
		/// <summary>
		/// HPマックス
		/// </summary>
		/// <value>The hp max.</value>
		public override int hpMax
		{
			get{
				return this.master.hp;
			}
		}

		/// <summary>
		/// 実際の攻撃力
		/// </summary>
		/// <value>The real atk.</value>
		public override int atk
		{
			get{
				return this.master.atk;
			}
		}

		/// <summary>
		/// 実際の防御力
		/// </summary>
		/// <value>The real atk.</value>
		public override int def
		{
			get{
				return this.master.def;
			}
		}
		#endregion

		/// <summary>
		/// ボスかどうか
		/// </summary>
		public bool isBoss{ get{ return this.detail.is_boss;}}

		/// <summary>
		/// 負けた時の戦闘結果をプレイヤーに反映
		/// </summary>
		public BattleResult Lose( User user )
		{
			BattleResult result = new BattleResult();

			result.message.Add( string.Format( "{0} を倒した。" , this.name ) );
			result.message.Add( string.Format( "経験値 {0} 獲得。" , this.master.exp ) );

			// Exp is added before TryLevelUp so the new total counts toward the level check.
			user.AddExp( this.master.exp );
			Result ret = user.TryLevelUp();
			if ( ret.result )
			{
				result.message.Add( ret.message );
				result.isLevelUp = true;
			}

			//銀貨を落とす
			if ( detail.judgeDropCoin() )
			{
				int dropCoin = detail.drop_coin;
				result.dropCoin = dropCoin;

				// The coin goes to user right away.
				user.AddCoin( dropCoin );
				result.message.Add(string.Format( "銀貨を {0}枚 拾った" , dropCoin ));
			}

			//アイテムを落とす
			if ( detail.judgeDropItem() )
			{
				var item = detail.drop_item;
				// The item is only recorded in the result. Unlike the coin, nothing is given to
				// user here.
				result.dropItem = item;
				UnityEngine.Debug.Log( item );
			}
			return result;
		}
	}
}
