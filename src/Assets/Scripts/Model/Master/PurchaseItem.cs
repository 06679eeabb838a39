/*
 * Purchase item master rows expose fields read through Get. The store id comes from the
 * "android_id" column, and ownership is checked against AppC.ItemStore.
 */
using UnityEngine;

namespace App.Model.Master
{
	/// <summary>
    /// 課金アイテム
    /// </summary>
    [System.Serializable]
    public class PurchaseItem : Base
    {
		public int id { get { return Get<int>( "id" ); } }
		public string name { get { return Get<string>( "name" ); } }
		public int price { get { return Get<int>( "price" ); } }
        public string store_id { get { return Get<string>( "android_id" ); } }
		public PurchaseItemEffectType effect_type { get { return (PurchaseItemEffectType) Get<int>( "effect_type" ); } }
		public int effect_param { get { return Get<int>( "effect_param" ); } }

        /// <summary>
        /// True only when the store reports a count of exactly one for store_id.
        /// </summary>
        public bool added { get { return AppC.ItemStore.GetItemCount( store_id ) == 1; } }
    }

	public class PurchaseItems : BaseList<PurchaseItem>
	{}
}
