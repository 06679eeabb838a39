/*
 * The shop entrance. ShopInButton moves to the in-shop state. ShopReturnButton clears
 * ShopManager.locked, plays an interstitial ad and returns to progress. Both buttons turn input
 * off before switching.
 */
using UnityEngine;
using App.Model.Master;

public class InGameStateShop : InGameState {

    public InGameStateShop ()
    {
    }

    public override void Enter ()
    {
        manager.Menu.ChangeType (InGameMenu.Type.Shop);
        manager.InputEnable = true;
    }

    public override void Leave ()
    {
    }

    public override void Update ()
    {

    }

    public override void OnClick (RectTransform transform)
    {
        switch (transform.name) {

        case "ShopInButton":
            manager.InputEnable = false;
            manager.State.ChangeState (new InGameStateInShop ());
            break;

        case "ShopReturnButton":
            SingletonMonoBehaviour<ShopManager>.GetInstance().locked = false;
            ad.PlayInterstitial(AdType.ChangeShop);
            manager.InputEnable = false;
            manager.State.ChangeState (new InGameStateProgress ());
            break;
        }
    }
}
