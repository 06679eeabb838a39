/*
 * Plays one enemy attack. After a 0.3s pause, skipped while messages are boosted, it announces the
 * attack, shakes the camera, applies the enemy's attack to the user and shows the damage. A
 * surviving user returns to the player turn. A defeated user goes to game over if already revived,
 * and otherwise is offered a revive through a rewarded ad.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;
using System.Collections;

public class InGameStateEnemyTurn : InGameState
{
    public InGameStateEnemyTurn() { }

    public override void Enter()
    {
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
        if (!message.isBoost)
        {
            yield return new WaitForSeconds(0.3f);
        }

        yield return Attack();
    }

    private IEnumerator Attack()
    {
        message.AddMessage(string.Format("{0} の攻撃", enemy.name), 0.75f);
        yield return message.Wait();

        audio.SE(SEType.Atk2);
        yield return manager.ShakeCamera();
        var damage = user.Damage(
            enemy.atk,
            1
        );
        playerUnit.Refresh();

        message.AddMessage(string.Format("{0} ポイントのダメージ", damage), 0.75f);
        yield return message.Wait();

        if (user.IsDead)
        {
            message.AddMessage(string.Format("{0} はやられた", user.name), 1f);
            yield return message.Wait();

            // Only one revive is offered: once revived is set, a second defeat goes straight to
            // game over.
            if (user.revived)
            {
                manager.State.ChangeState(new InGameStateGameOver());
                yield break;
            }

            var description = new DialogDescription()
            {
                text = "やられてしまった。。\n動画を見ればHP最大で復活出来るようだ。\n試してみようか・・？\n\n※ 復活は1ステージ一回のみ",
                onComplete = (DialogResult result) => {
                    // Yes plays the continue ad without changing state here; any other answer ends
                    // the game. Input is re-enabled either way.
                    if (result == DialogResult.Yes)
                    {
                        ad.PlayReward(AdType.Continue);
                    }
                    else
                    {
                        manager.State.ChangeState(new InGameStateGameOver());
                    }
                    SingletonMonoBehaviour<AdDialogManager>.GetInstance().Close();
                    manager.InputEnable = true;
                }
            };
            SingletonMonoBehaviour<AdDialogManager>.GetInstance().Open(description);
        }
        else
        {
            manager.State.ChangeState(new InGameStatePlayerTurn());
        }
    }
}
