/*
 * A shop slot: Init shows the item's sprite and a click passes the slot to ShopManager.Select.
 * Sale marks the slot sold out, and Select checks that flag before offering the item.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Master;
using App.Model.User;

public class ShopItem : MonoBehaviour {
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image parent;

    public Item item;

    public bool soldout;

    public ShopManager manager { get { return SingletonMonoBehaviour<ShopManager>.GetInstance(); } }

    public InGameManager gameManager { get { return SingletonMonoBehaviour<InGameManager>.GetInstance(); } }

    public PlayerUnit unit { get { return gameManager.PlayerUnit; } }

    public User user { get { return unit.data; } }

    public void Init( Item item ){
        this.item = item;
        Sprite resource = ResourceManager.ins.LoadResource<Sprite>( item.resourcePath );
        // Sprite.Instantiate gives this slot its own copy of the loaded sprite.
        image.sprite = Sprite.Instantiate( resource );

    }

    public void Sale(){
        soldout = true;
        Sprite resource = ResourceManager.ins.LoadResource<Sprite>( "InGame/Shop/shop_05" );
        parent.sprite = Sprite.Instantiate( resource );
        // Alpha 0 hides the item icon and leaves only the sold-out background visible.
        image.color = new Color(0,0,0,0);
    }

    public void OnClick(){
        manager.Select(this);
    }
}
