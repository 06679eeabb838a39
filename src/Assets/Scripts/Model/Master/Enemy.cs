/*
 * Exposes an enemy row's name and combat stats as typed reads of its stored columns; Enemys holds
 * the loaded table.
 */
using System;

namespace App.Model.Master {
    [Serializable]
    public class Enemy : Base {
        public int id { get{ return Get<int>("id"); } }
        public string name { get{ return Get<string>("name"); } }
        public int hp { get{ return Get<int>("hp"); } }
        public int atk { get{ return Get<int>("atk"); } }
        public int def { get{ return Get<int>("def"); } }
        public int exp { get{ return Get<int>("exp"); } }
    }

    public class Enemys : BaseList <Enemy> {
    }
}
