/*
 * The player's battle turn. OnClick maps button names to coin recovery, escape, a normal attack,
 * or one of two special attacks that first ask for confirmation. Each action runs as a coroutine
 * on the manager, queues messages and waits on them, then moves to the enemy turn, progress, a
 * drop item or the next stage. Input is disabled while an action runs and re-enabled only where
 * the turn stays with the player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using App.Model.Master;

public class InGameStatePlayerTurn : InGameState {

    /// <summary>
    /// The specials trade max HP for a damage multiplier passed to enemy.Damage. SpecialA costs 1
    /// for x3, and SpecialB costs 3 for x5.
    /// </summary>
    public enum AttackType {
        Normal,
        SpecialA,
        SpecialB,
    }

    public InGameStatePlayerTurn ()
    {

    }

    public override void Enter () {
        manager.InputEnable = true;
    }

    public override void Leave () {

    }

    public override void Update () {

    }

    public override void OnClick (RectTransform transform)
    {
        switch (transform.name) {

        case "CoinButton":
            manager.StartCoroutine (UseCoin ());
            break;

        case "EscapeButton":
            manager.InputEnable = false;
            manager.StartCoroutine (Escape ());
            break;

        case "AttackButton":
            manager.InputEnable = false;
            manager.StartCoroutine (Attack (AttackType.Normal));
            break;

        case "SpecialAButton":
            {
                manager.InputEnable = false;
                // The formatted number is the max HP cost, matching the CanBetHp(1) check in
                // Attack.
                var message = string.Format ("最大HP{0}を犠牲にして\n3倍のダメージを食らわせる\n決意は定まっただろうか", 1);
                var desc = new DialogDescription (){
                    text = message,
                    onComplete = (result) => {
                        // No restores input and keeps the turn. Yes leaves input off until the
                        // attack finishes.
                        if (result == DialogResult.Yes) {
                            manager.StartCoroutine (Attack (AttackType.SpecialA));
                        } else {
                            manager.InputEnable = true;
                        }
                        SingletonMonoBehaviour<DialogManager>.GetInstance ().Close ();
                    }
                };
                SingletonMonoBehaviour<DialogManager>.GetInstance ().Open (desc);
            }
            break;

        case "SpecialBButton":
            {
                manager.InputEnable = false;
                var message = string.Format ("最大HP{0}を犠牲にして\n5倍のダメージを食らわせる\n決意は定まっただろうか", 3);
                var desc = new DialogDescription (){
                    text = message,
                    onComplete = (result) => {
                        if (result == DialogResult.Yes) {
                            manager.StartCoroutine (Attack (AttackType.SpecialB));
                        } else {
                            manager.InputEnable = true;
                        }
                        SingletonMonoBehaviour<DialogManager>.GetInstance ().Close ();
                    }
                };
                SingletonMonoBehaviour<DialogManager>.GetInstance ().Open (desc);
            }
            break;
        }
    }

    public IEnumerator UseCoin ()
    {
        manager.InputEnable = false;

        var result = user.TryCoinRecovery ();

        message.AddMessage (result.message, 1.0f);

        // A failed recovery keeps the player's turn. A successful one uses the turn and hands it
        // to the enemy.
        if (!result.result) {
            yield return message.Wait ();
            manager.InputEnable = true;
        } else {
            playerUnit.Refresh ();
            yield return message.Wait ();
            manager.State.ChangeState (new InGameStateEnemyTurn ());
        }
    }

    IEnumerator Escape ()
    {
        int flg = 0;

        // Random.Range with int arguments excludes the upper bound, so flg is 0 or 1, an even
        // chance. With a boss present flg stays 0 and escape always fails.
        if (!user.IsAppearBoss) {
            flg = Random.Range (0, 2);
        }

        // Success removes the enemy and returns to field progress.
        if (flg != 0) {
            message.AddMessage (string.Format ("{0} は逃げた", user.name), 1.0f);
            yield return message.Wait ();
            yield return enemyUnit.Out (0.3f);
            GameObject.Destroy (enemyUnit.gameObject);
            manager.State.ChangeState (new InGameStateProgress ());
        } else {
            message.AddMessage ("敵にまわりこまれてしまった", 1.0f);
            yield return message.Wait ();
            manager.State.ChangeState (new InGameStateEnemyTurn ());
        }
    }

    IEnumerator Attack (AttackType type = AttackType.Normal)
    {
        int damage = 0;

        switch (type) {
        case AttackType.Normal:
            message.AddMessage (string.Format ("{0} の攻撃", user.name), 0.75f);
            yield return message.Wait ();
            audio.SE (SEType.Atk1, true, 0.1f);
            yield return enemyUnit.Hit (0.3f, 100);
            damage = enemy.Damage (user.atk);
            break;

        case AttackType.SpecialA:
            // The HP cost is checked before anything plays. Failing returns input without using
            // the turn.
            if (!user.CanBetHp (1)) {
                message.AddMessage ("最大HPが足りない", 0.75f);
                yield return message.Wait ();
                manager.InputEnable = true;
                yield break;
            }
            audio.SE (SEType.SpecialA, true, 0.1f);
            message.AddMessage ("<color=red>怒りの一撃</color>", 0.75f);
            yield return message.Wait ();
            yield return enemyUnit.Hit (0.5f, 120);
            damage = enemy.Damage (user.atk, 3);
            // Max HP is taken only after the damage has been dealt.
            user.TryBetHp (1);
            break;

        case AttackType.SpecialB:
            if (!user.CanBetHp (3)) {
                message.AddMessage ("最大HPが足りない", 0.75f);
                yield return message.Wait ();
                manager.InputEnable = true;
                yield break;
            }
            audio.SE (SEType.SpecialB, true, 0.1f);
            message.AddMessage ("<color=red>呪いの一撃</color>", 0.75f);
            yield return message.Wait ();
            yield return enemyUnit.Hit (1.0f, 150);
            damage = enemy.Damage (user.atk, 5);
            user.TryBetHp (3);
            break;
        }

        // The boss-end sound plays before the damage message is shown.
        if (enemy.IsDead && user.IsAppearBoss) {
            audio.SpecialSE (SEType.BossEnd);
        }

        playerUnit.Refresh ();
        enemyUnit.Refresh ();

        message.AddMessage (string.Format ("{0} ポイントのダメージ", damage), 0.75f);

        yield return message.Wait ();

        if (enemy.IsDead) {

            yield return enemyUnit.Dead (0.3f);
            GameObject.Destroy (enemyUnit.gameObject);

            // enemy.Lose gives the reward messages, the level-up flag and any drop.
            var result = enemy.Lose (user);
            foreach (var msg in result.message) {
                message.AddMessage (msg, 1.0f);
            }

            if (result.isLevelUp) {
                audio.Lvup ();
            }

            yield return message.Wait ();

            playerUnit.Refresh ();

            // With a drop, BattleEnd runs as the drop state's callback. Without one, a boss fight
            // fades out first and then ends.
            if (result.dropItem != null) {
                var item = result.dropItem;
                SingletonMonoBehaviour<DropItemManager>.GetInstance ().Regist (item, () => {
                    BattleEnd ();
                });

                manager.State.ChangeState (new InGameStateDropItem ());
            } else {
                if (user.IsAppearBoss) {
                    yield return SingletonMonoBehaviour<TransitionManager>.GetInstance().FadeOut(0.5f);
                }
                BattleEnd();
            }

        } else {
            // An enemy that survives takes its turn.
            manager.State.ChangeState (new InGameStateEnemyTurn ());
        }
    }

    /// <summary>
    /// A normal fight returns to the field music and progress. After a boss, IsLastStage selects
    /// between advancing to the next stage, which restarts via StageStart(true), and starting the
    /// scenario.
    /// </summary>
    public void BattleEnd ()
    {
        if (!user.IsAppearBoss) {
            audio.Change (MusicType.Field, true, 0.5f);
            manager.State.ChangeState (new InGameStateProgress ());
        } else {
            if (user.IsLastStage) {
                user.NextStage ();
                playerUnit.Refresh ();
                manager.State.ChangeState (new InGameStateProgress ());
                manager.StartCoroutine (manager.StageStart (true));
            } else {
                manager.ScenarioStart ();
            }
        }
    }
}
