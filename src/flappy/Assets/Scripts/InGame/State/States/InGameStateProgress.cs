/*
 * The field-walking state. Enter shows the progress menu and removes any leftover enemy. OnClick
 * routes to the control menu, coin recovery or Step. Step plays the background animation, advances
 * the user one step, then enters the boss state or draws a stage event and switches to that
 * event's state. type is virtual, so a subclass returning Alchemy changes only the branch taken
 * when no event is drawn.
 */
using UnityEngine;
using System.Collections;
using App.Model.Master;

public class InGameStateProgress : InGameState {

    public enum Type {
        Progress,
        Alchemy,
    };

    public virtual Type type
    {
        get {
            return Type.Progress;
        }
    }

    /// <summary>
    /// Guards against overlapping Step runs. It is set before the first yield and cleared at the
    /// end.
    /// </summary>
    public bool animation = false;

    public InGameStateProgress ()
    {
    }

    public override void Enter ()
    {
        manager.Menu.ChangeType (InGameMenu.Type.Progress);
        manager.InputEnable = true;
        manager.Menu.AutoOff ();

        if (enemyUnit != null) {
            GameObject.Destroy(enemyUnit.gameObject);
        }
    }

    public override void Leave ()
    {
    }

    public override void Update ()
    {

    }

    public override void OnClick (RectTransform transform)
    {
        // Clicks are ignored while input is off, for example during a Step.
        if (!manager.InputEnable) {
            return;
        }

        switch (transform.name) {
        case "ControlButton":
            manager.InputEnable = false;
            manager.State.ChangeState (new InGameStateControl (InGameMenu.Type.Progress));
            break;

        case "CoinButton":
            manager.StartCoroutine (UseCoin());
            break;

        case "StepButton":
            manager.InputEnable = false;
            manager.StartCoroutine (Step());
            break;
        }

    }

    public IEnumerator UseCoin ()
    {
        manager.InputEnable = false;

        var result = user.TryCoinRecovery ();

        message.AddMessage (result.message, 1.0f);

        if (result.result) {
            playerUnit.Refresh ();
        }

        yield return message.Wait ();

        manager.InputEnable = true;
    }

    public IEnumerator Step()
    {
        if (animation) {
            yield break;
        }

        manager.InputEnable = false;
        animation = true;

        manager.BgAnimator.SetTrigger("prg");

        // Waits one frame and then 0.5 s, so the "prg" animation plays before the step is applied.
        yield return null;
        yield return new WaitForSeconds (0.5f);

        user.StepProgress ();

        playerUnit.Refresh ();

        if (user.IsAppearBoss) {
            manager.State.ChangeState (new InGameStateBoss ());
        } else {
            switch (user.MasterStage.LotEvent ()) {
            case StageEventType.Enemy:
                manager.State.ChangeState (new InGameStateBattle ());
                break;

            case StageEventType.Item:
                // The item is drawn from the stage's drop table. After pickup, its callback
                // returns to a fresh progress state.
                var item = user.MasterStage.drop_items.Lot ();
                SingletonMonoBehaviour<DropItemManager>.GetInstance().Regist(item, () => {
                    manager.State.ChangeState (new InGameStateProgress());
                });
                manager.State.ChangeState (new InGameStateDropItem ());
                break;

            case StageEventType.Inn:
                manager.State.ChangeState (new InGameStateInn ());
                break;

            case StageEventType.Shop:
                manager.State.ChangeState (new InGameStateShop ());
                break;

            case StageEventType.Alchemy:
                manager.State.ChangeState (new InGameStateAlchemy ());
                break;

            case StageEventType.Coin:
                manager.State.ChangeState (new InGameStateCoin ());
                break;

            case StageEventType.AdCoin:
                manager.State.ChangeState (new InGameStateAdCoin ());
                break;

                case StageEventType.Save:
                manager.State.ChangeState (new InGameStateSave ());
                break;

            // With no event, an Alchemy-typed state switches to a plain progress state. A plain
            // one just re-enables input and stays.
            default:
                if (type == Type.Alchemy) {
                    manager.State.ChangeState (new InGameStateProgress ());
                }
                else {
                    manager.InputEnable = true;
                }
                break;
            }
        }
        animation = false;
    }
}
