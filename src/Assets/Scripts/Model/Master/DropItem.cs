/*
 * Item drop rows pair an item with a weight. DropItemGroup collects the rows sharing an id, and
 * its Lot draws one row by ratio and returns that row's item, looked up and cached on first
 * access.
 */
using System;
using System.Collections.Generic;

namespace App.Model.Master {
    [Serializable]
    public class DropItem : Base, ILotable {
        protected Item _item;

        public int id { get{ return Get<int>("id"); } }
        public ItemType item_type { get{ return ( ItemType )Get<int>("item_type"); } }
        public int item_id{ get { return Get<int>("item_id"); } }
        public int ratio { get { return Get<int>("ratio"); } }
        /// <summary>
        /// A null lookup result is not cached and is retried on the next access.
        /// </summary>
        public Item item { get { if( _item == null ) _item = Items.Find( item_type, item_id ); return _item; } }
    }

    public class DropItems : BaseList <DropItem> {
        public static DropItemGroup CreateGroup( int id ){
            return new DropItemGroup( id, FindAllBy<int>( "id",id ) );
        }
    }

    public class DropItemGroup : BaseGroup<DropItem> {
        public DropItemGroup( int id, List<DropItem> list ):base(id,list){
        }
        public Item Lot(){
            return Util.LotList<DropItem>( list ).item;
        }
    }
}
