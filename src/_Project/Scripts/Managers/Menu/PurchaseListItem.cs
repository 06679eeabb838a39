/*
 * Shows a PurchaseItem's name in a list row; a click passes the row to PurchaseManager.Purchase,
 * which records the purchase and destroys the row's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Master;
using App.Model.User;

public class PurchaseListItem : MonoBehaviour {
    [SerializeField]
    private Text text;

    public PurchaseItem item;
    /// <summary>
    /// These read through item, so Init must run before they are used.
    /// </summary>
    public int id { get{ return item.id; } }
    public string name { get{ return item.name; } }

    public PurchaseManager manager { get { return SingletonMonoBehaviour<PurchaseManager>.GetInstance(); } }

    public InGameManager gameManager { get { return SingletonMonoBehaviour<InGameManager>.GetInstance(); } }

    public PlayerUnit unit { get { return gameManager.PlayerUnit; } }

    public User user { get { return unit.data; } }

    public void Init( PurchaseItem item ){
        this.item = item;
        text.text = item.name;
    }

    public void OnClick(){
        manager.Purchase(this);
    }
}
