/*
 * The alchemy stop. It reuses InGameStateProgress's click handling but reports the Alchemy type
 * and shows the alchemy menu.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateAlchemy : InGameStateProgress
{
    public InGameStateAlchemy() { }

    public override Type type { get { return Type.Alchemy; } }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.Alchemy);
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
        // ControlButton opens the control menu and records Alchemy, so its return button comes
        // back here. AlchemyButton enters the inner alchemy screen. Every other button falls
        // through to the progress handler.
        switch (transform.name)
        {
            case "ControlButton":
                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateControl(InGameMenu.Type.Alchemy));
                return;

            case "AlchemyButton":
                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateInAlchemy());
                return;

            default:
                base.OnClick(transform);
                return;
        }
    }
}
