/*
 * Shows one action panel at a time and routes button clicks to the current in-game state.
 * ChangeType toggles the panels and initialises the shop or alchemy manager when their inner
 * panels open. OnClick lets a click through only when the manager's InputEnable is true and no
 * click is being handled. AutoOn makes Update repeat one button's click every frame until AutoOff.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.User;

public class InGameMenu : MonoBehaviour
{
    public enum Type
    {
        None,
        Progress,
        Battle,
        Boss,
        Control,
        Inn,
        Shop,
        InShop,
        Alchemy,
        InAlchemy ,
        Coin,
        DropItem,
        Save,
    }

    [SerializeField]
    private RectTransform progressMenu;
    [SerializeField]
    private RectTransform battleMenu;
    [SerializeField]
    private RectTransform bossMenu;
    [SerializeField]
    private RectTransform controlMenu;
    [SerializeField]
    private RectTransform shopMenu;
    [SerializeField]
    private RectTransform inShopMenu;
    [SerializeField]
    private RectTransform alchemyMenu;
    [SerializeField]
    private RectTransform inAlchemyMenu;
    [SerializeField]
    private RectTransform innMenu;
    [SerializeField]
    private RectTransform coinMenu;
    [SerializeField]
    private RectTransform dropItemMenu;
    [SerializeField]
    private RectTransform saveMenu;
    [SerializeField]
    private Text[] coinTexts;

    public Text[] CoinTexts { get { return coinTexts; } }

    private Type type = Type.None;

    public AudioManager audio { get { return SingletonMonoBehaviour<AudioManager>.GetInstance(); } }

    private void Awake()
    {
        // type starts as None, so this first change always applies and sets every panel.
        ChangeType(Type.Progress);
    }

    private RectTransform autoClick = null;
    private bool locked = false;

    public void Update()
    {
        if (autoClick == null) return;

        OnClick(autoClick);
    }

    public void ChangeType(Type type)
    {
        // Re-selecting the current type does nothing, so the shop and alchemy Init calls below run
        // only when their panel is newly opened. None hides every panel.
        if (this.type == type) return;
        this.type = type;

        progressMenu.gameObject.SetActive(type == Type.Progress);
        battleMenu.gameObject.SetActive(type == Type.Battle);
        bossMenu.gameObject.SetActive(type == Type.Boss);
        controlMenu.gameObject.SetActive(type == Type.Control);
        shopMenu.gameObject.SetActive(type == Type.Shop);
        inShopMenu.gameObject.SetActive(type == Type.InShop);
        alchemyMenu.gameObject.SetActive(type == Type.Alchemy);
        inAlchemyMenu.gameObject.SetActive(type == Type.InAlchemy);
        innMenu.gameObject.SetActive(type == Type.Inn);
        coinMenu.gameObject.SetActive(type == Type.Coin);
        dropItemMenu.gameObject.SetActive(type == Type.DropItem);
        saveMenu.gameObject.SetActive(type == Type.Save);

        if (type == Type.InShop)
        {
            var shop = SingletonMonoBehaviour<ShopManager>.GetInstance();
            shop.Init();
        }

        if (type == Type.InAlchemy)
        {
            var alchemy = SingletonMonoBehaviour<AlchemyManager>.GetInstance();
            alchemy.Init();
        }
    }

    public void OnClick(RectTransform transform)
    {
        // The purchase reload trigger fires on every click, including rejected ones.
        SingletonMonoBehaviour<PurchaseManager>.GetInstance().ReloadTrigger();

        // A rejected click speeds up pending messages instead. With auto-click on while input is
        // off, this adds one boost per frame, capped at 10 by InGameMessage.
        if (!SingletonMonoBehaviour<InGameManager>.GetInstance().InputEnable || locked)
        {
            SingletonMonoBehaviour<InGameManager>.GetInstance().Message.Boost();
            return;
        }

        // The lock covers the state's synchronous handler, so a click raised during it is rejected
        // rather than nested.
        locked = true;
        audio.SE(SEType.Click);
        SingletonMonoBehaviour<InGameManager>.GetInstance().State.CurrentState.OnClick(transform);
        locked = false;
    }

    public void AutoOn(RectTransform transform)
    {
        autoClick = transform;
    }

    public void AutoOff()
    {
        autoClick = null;
    }
}
