/*
 * Gives each singleton manager shortcuts to the game managers, player and enemy data, the message
 * display, audio and ads, all looked up again on every read. It also keeps a first-in, first-out
 * queue of callbacks that Regist fills and Call drains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using App.Model.Master;
using App.Model.User;

public class EventManagerBase<T> : SingletonMonoBehaviour<T> where T : Component {
    public Queue<System.Action> callback = new Queue<System.Action>();

    public GameManager gameManager{ get{ return SingletonMonoBehaviour<GameManager>.GetInstance(); } }

    public InGameManager inGameManager{ get{ return SingletonMonoBehaviour<InGameManager>.GetInstance(); } }

    public PlayerUnit unit{ get{ return inGameManager.PlayerUnit; } }

    public User user{ get{ return unit.data; } }

    public EnemyUnit enemyUnit{ get{ return inGameManager.EnemyUnit; } }

    public App.Model.User.Enemy enemy{ get{ return enemyUnit.data; } }

    public InGameMessage message { get{ return inGameManager.Message; } }

    public AudioManager audio { get{ return SingletonMonoBehaviour<AudioManager>.GetInstance(); } }

    public AdManager ad { get { return SingletonMonoBehaviour<AdManager>.GetInstance(); } }

    public void Regist( System.Action callback = null ){
        // Null callbacks are ignored rather than queued.
        if( callback == null )return;
        this.callback.Enqueue(callback);
    }

    public void Call(){
        // Dequeue throws on an empty queue, so each Call needs an earlier Regist.
        System.Action callback = this.callback.Dequeue();
        if(callback != null)callback();
    }
}
