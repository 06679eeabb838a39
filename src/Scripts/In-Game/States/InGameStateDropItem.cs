/*
 * Shows the drop-item menu and runs the drop-item manager's process on the manager; this state
 * sets no next state itself.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateDropItem : InGameState
{
    public InGameStateDropItem() { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.DropItem);
        manager.StartCoroutine(SingletonMonoBehaviour<DropItemManager>.GetInstance().Process());
    }

    public override void Leave()
    {
    }

    public override void Update()
    {
    }
}
