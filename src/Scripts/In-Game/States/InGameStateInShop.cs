/*
 * The inner shop screen. InGameMenu.ChangeType initialises the shop manager when it opens. Only
 * ShopReturnButton is handled; it disables input before returning to the shop state.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Master;
using App.Model.User;

public class InGameStateInShop : InGameState
{
    public InGameStateInShop() { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.InShop);
        manager.InputEnable = true;
    }
    public override void Leave() { }
    public override void Update() { }

    public override void OnClick(RectTransform transform)
    {
        switch (transform.name)
        {
            case "ShopReturnButton":
                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateShop());
                break;
        }
    }
}
