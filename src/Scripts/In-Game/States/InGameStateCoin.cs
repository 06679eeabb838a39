/*
 * Drops coins. It draws an amount from the stage's drop_coins table, shows it through the
 * drop-coin manager, credits the user and refreshes the display. It then waits until the pickup
 * message, and any queued before it, have played, and returns to progress.
 */
using UnityEngine;
using System.Collections;
using App.Model.Master;
using App.Model.User;

public class InGameStateCoin : InGameState
{
    public InGameStateCoin() { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.Coin);
        manager.StartCoroutine(Process());
    }

    public override void Leave()
    {
    }

    public override void Update()
    {
    }

    private IEnumerator Process()
    {
        int coin = user.MasterStage.drop_coins.Lot();
        SingletonMonoBehaviour<DropCoinManager>.GetInstance().Set(coin);

        user.AddCoin(coin);
        playerUnit.Refresh();

        message.AddMessage(string.Format("銀貨を {0}枚 拾った。", coin), 1f);
        yield return message.Wait();

        manager.State.ChangeState(new InGameStateProgress());
    }
}
