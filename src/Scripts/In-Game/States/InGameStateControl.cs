/*
 * The control menu, where the player trades maximum HP for attack, defence or a full heal, or
 * saves. From records which menu opened it, so the return button goes back there. Input stays on
 * for the trade and save buttons, so they can be pressed again and again.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateControl : InGameState
{
    protected InGameMenu.Type From;
    public InGameStateControl(InGameMenu.Type from = InGameMenu.Type.Progress)
    {
        From = from;
    }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.Control);
        manager.InputEnable = true;
    }

    public override void Leave()
    {
    }

    public override void Update()
    {
    }

    public override void OnClick(RectTransform transform)
    {
        switch (transform.name)
        {
            case "AtkButton":
                // The cost is read for the message before TryBetAtkUp, so the text shows the cost
                // paid by this trade. Nothing happens when the user cannot make the trade.
                if (user.CanBetAtkUp())
                {
                    message.AddMessage(string.Format("最大HP{0}を犠牲にして\n攻撃力をアップさせた", user.atk_up_cost), 0.75f);
                    user.TryBetAtkUp();
                    playerUnit.Refresh();
                    audio.SE(SEType.PowUp);
                }
                break;
            
            case "DefButton":
                // Same pattern as the attack trade, using the defence cost.
                if (user.CanBetDefUp())
                {
                    message.AddMessage(string.Format("最大HP{0}を犠牲にして\n防御力をアップさせた", user.def_up_cost), 0.75f);
                    user.TryBetDefUp();
                    playerUnit.Refresh();
                    audio.SE(SEType.PowUp);
                }
                break;
            
            case "HpButton":
                if (user.CanBetHpRecovery())
                {
                    message.AddMessage(string.Format("最大HP{0}を犠牲にして\nHPを全回復させた", user.recovery_cost), 0.75f);
                    user.TryBetHpRecovery();
                    playerUnit.Refresh();
                    audio.SE(SEType.PowUp);
                }
                break;
            
            case "SaveButton":
                // Puts the current user into the save data before writing it.
                gameManager.saveData.user = user;
                gameManager.Save();
                break;
            
            case "ControlReturnButton":
                manager.InputEnable = false;
                // Alchemy and InAlchemy return to those states; Progress, and any other origin,
                // returns to progress.
                switch(From)
                {
                    case InGameMenu.Type.Alchemy:
                        manager.State.ChangeState(new InGameStateAlchemy());
                        break;
                    
                    case InGameMenu.Type.InAlchemy:
                        manager.State.ChangeState(new InGameStateInAlchemy());
                        break;
                    
                    default:
                        manager.State.ChangeState(new InGameStateProgress());
                        break;
                }
                break;
        }
    }
}
