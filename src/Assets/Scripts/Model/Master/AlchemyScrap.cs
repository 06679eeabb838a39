/*
 * Scrap rows each name an item and a count, and several rows can share one id.
 * AlchemyScraps.CreateGroup collects every row with a given id into an AlchemyScrapGroup, and
 * Alchemy.scraps builds one from its own id.
 */
using System;
using System.Collections.Generic;

namespace App.Model.Master {
    [Serializable]
    public class AlchemyScrap : Base {
        protected Item _item;

        public int id { get{ return Get<int>("id"); } }
        public ItemType item_type { get{ return ( ItemType )Get<int>( "item_type" ); } }
        public int item_id{ get { return Get<int>("item_id"); } }
        public int num{ get { return Get<int>( "num" ); } }
        /// <summary>
        /// The item is looked up on first access and cached; a null result is looked up again on
        /// the next access.
        /// </summary>
        public Item item { get { if( _item == null ) _item = Items.Find( item_type, item_id ); return _item; } }
    }

    public class AlchemyScraps : BaseList <AlchemyScrap> {
        public static AlchemyScrapGroup CreateGroup( int id ){
            return new AlchemyScrapGroup( id, FindAllBy<int>( "id",id ) );
        }
    }

    public class AlchemyScrapGroup : BaseGroup<AlchemyScrap> {
        public AlchemyScrapGroup( int id, List<AlchemyScrap> list ):base(id,list){
        }
    }
}
