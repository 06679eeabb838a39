/*
 * Shows the battle menu and runs Encount as a coroutine on the manager, since states are not
 * MonoBehaviours; Encount then moves to the player turn.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateBattle : InGameState
{
    public InGameStateBattle() { }

    public override void Enter()
    {
        manager.InputEnable = false;
        manager.Menu.ChangeType(InGameMenu.Type.Battle);
        manager.StartCoroutine(manager.Encount());
    }

    public override void Leave()
    {
    }

    public override void Update()
    {
    }
}
