/*
 * Alchemy rows come from a master table and look up three things on first access: their linked
 * item, their point-keyed parameters and their scrap group. Each result is cached on the row.
 * Alchemys.CreateGroup gathers all rows sharing a point into an AlchemyGroup, whose Lot draws one
 * row weighted by ratio.
 */
using System;
using System.Collections.Generic;

namespace App.Model.Master {
    [Serializable]
    public class Alchemy : Base, ILotable {
        protected Item _item;
        protected AlchemyParam _param;
        protected AlchemyScrapGroup _scraps;

        public int id { get{ return Get<int>("id"); } }
        public int point{ get{ return Get<int>("point"); } }
        public ItemType item_type { get{ return ( ItemType )Get<int>("item_type"); } }
        public int item_id{ get { return Get<int>("item_id"); } }
        public int ratio { get { return Get<int>("ratio"); } }
        public int scrap_cost { get { return Get<int>("scrap_cost"); } }
        /// <summary>
        /// Only a non-null result is cached, so a failed Items.Find lookup is repeated on every
        /// access.
        /// </summary>
        public Item item { get { if( _item == null ) _item = Items.Find( item_type, item_id ); return _item; } }
        public AlchemyParam param{ get{ if( _param == null ) _param = AlchemyParams.FindBy<int>( "point", point ); return _param; } }
        public AlchemyScrapGroup scraps{ get{ if( _scraps == null ) _scraps = AlchemyScraps.CreateGroup( id ); return _scraps; } }
    }

    public class Alchemys : BaseList <Alchemy> {
        /// <summary>
        /// Rows are grouped by point, not by id, and that point also becomes the group id used to
        /// find the group's AlchemyParam.
        /// </summary>
        public static AlchemyGroup CreateGroup( int point ){
            return new AlchemyGroup( point, FindAllBy<int>( "point",point ) );
        }
    }

    public class AlchemyGroup : BaseGroup<Alchemy> {
        public AlchemyParam param;
        public AlchemyGroup( int id, List<Alchemy> list ):base(id,list){
            param = AlchemyParams.FindBy<int>( "point", id );
        }
        public Alchemy Lot(){
            return Util.LotList<Alchemy>( list );
        }
    }
}
