/*
 * The inner alchemy screen. InGameMenu.ChangeType initialises the alchemy manager when this menu
 * opens. Only ReturnButton is handled here; it disables input and goes back to the outer alchemy
 * state, which turns input on again.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Master;
using App.Model.User;

public class InGameStateInAlchemy : InGameState
{
    public InGameStateInAlchemy() { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.InAlchemy);
        manager.InputEnable = true;
    }
    public override void Leave() { }
    public override void Update() { }

    public override void OnClick(RectTransform transform)
    {
        switch (transform.name)
        {
            case "ReturnButton":
                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateAlchemy());
                break;
        }
    }
}
