/*
 * Waits at the boss gate with input on, letting the player fight or step back.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateBoss : InGameState
{
    public InGameStateBoss () { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.Boss);
        manager.InputEnable = true;
        audio.SE(SEType.BossIn);
    }

    public override void Leave() { }
    public override void Update() { }

    public override void OnClick(RectTransform transform)
    {
        switch (transform.name)
        {
            case "BattleButton":
                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateBattle());
                break;

            // Retreating unlocks the shop, steps the user's progress back and refreshes the player
            // display before returning to progress. Buttons other than these two are ignored.
            case "ReturnButton":
                SingletonMonoBehaviour<ShopManager>.GetInstance().locked = false;
                manager.InputEnable = false;
                user.BackProgress();
                playerUnit.Refresh();
                manager.State.ChangeState(new InGameStateProgress());
                break;
        }
    }
}
