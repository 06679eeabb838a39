/*
 * On entering, shows the progress menu and offers a coin reward through the ad dialog.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateAdCoin : InGameState
{
    public InGameStateAdCoin() { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.Progress);
        Process();
    }

    public override void Leave()
    {
    }

    public override void Update()
    {
    }

    private void Process()
    {
        var text = "今動画視聴すると\n銀貨が手に入るみたいだ。\nなるべく軍資金は\n多くあった方がいい。\n見てみようか？\n\n※10枚〜15枚ランダム入手";
        var d = new DialogDescription()
        {
            text = text,
            onComplete = (DialogResult result) =>
            {
                // Yes plays the rewarded coin ad and leaves the state unchanged here. Any other
                // result plays an interstitial with the coin trigger and returns to progress. Both
                // paths close the dialog and re-enable input.
                if(result == DialogResult.Yes)
                {
                    ad.PlayReward(AdType.Coin);
                }
                else
                {
                    ad.Play(AD_TRIGGER.COIN_DEATH);
                    manager.State.ChangeState(new InGameStateProgress());
                }
                SingletonMonoBehaviour<AdDialogManager>.GetInstance().Close();
                manager.InputEnable = true;
            }
        };
        SingletonMonoBehaviour<AdDialogManager>.GetInstance().Open(d);
    }
}
