/*
 * Base class for the in-game states. It gives each state shortcut properties that resolve the
 * singletons and the manager's units on every read, plus no-op Enter, Leave, Update and OnClick
 * hooks for subclasses to override. The manager's StatePattern drives these hooks, and InGameMenu
 * forwards button clicks to OnClick.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameState : IState
{
    public GameManager gameManager { get { return SingletonMonoBehaviour<GameManager>.GetInstance(); } }
    public InGameManager manager { get { return SingletonMonoBehaviour<InGameManager>.GetInstance(); } }
    public PlayerUnit playerUnit { get { return manager.PlayerUnit; } }
    public User user { get { return playerUnit.data; } }
    public EnemyUnit enemyUnit { get { return manager.EnemyUnit; } }
    public App.Model.User.Enemy enemy { get { return enemyUnit.data; } }
    public InGameMessage message { get { return manager.Message; } }
    public AudioManager audio { get { return SingletonMonoBehaviour<AudioManager>.GetInstance(); } }
    public AdManager ad { get { return SingletonMonoBehaviour<AdManager>.GetInstance(); } }

    public virtual void Enter(){}
    public virtual void Leave (){}
    public virtual void Update (){}
    public virtual void OnClick(RectTransform transform) {}
};
