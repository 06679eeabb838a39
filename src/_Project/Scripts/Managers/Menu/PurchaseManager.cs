/*
 * Opening the store starts a coroutine that checks every ten seconds for purchase items not yet
 * recorded in the save data. Reload records each new item, shows a result dialog and reports it,
 * then saves once and stops the polling. ReloadTrigger runs a single check while opened is set.
 * Purchase records an item picked from a list row directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using App.Model.Master;
using App.Model.User;

public class PurchaseManager : EventManagerBase<PurchaseManager> {
    [SerializeField]
    private GameObject Main;
    [SerializeField]
    private GameObject Content;

    public bool exec_reload = false;

    public bool opened = false;
    public int auto_reload_count = 0;
    public const float AUTO_RELOAD_SEC = 10f;

    public void Init(){
    }

    public IEnumerator AutoReload(){
        Debug.Log("StartAutoReload");
        // Only a Reload that finds nothing lowers the count; one that records a purchase sets it
        // to 0, which ends this loop.
        while( auto_reload_count > 0 ){
            // 初期化
            float beginTime = Time.time;
            while( true ){
                // 経過時間でループ解除判定
                float elapsedTime = Time.time - beginTime;
                if( AUTO_RELOAD_SEC <= elapsedTime ) {
                    break;
                }
                yield return null;
            }

            // リロード
            if( !Reload() ){
                auto_reload_count -= 1;
            }
        }
    }

    public void Open(){
        // 18 attempts ten seconds apart keep polling for about three minutes unless a purchase
        // turns up first.
        auto_reload_count = 18;
        opened = true;
        gameManager.StartCoroutine( AutoReload() );
        SingletonMonoBehaviour<IgaworksManager>.ins.OpenItemStore();
        AppC.ItemStore.OpenItemStoreView();
    }

    public void ReloadTrigger(){
        // This runs at most once per Open, because opened is cleared afterwards whatever Reload
        // returns.
        if( !opened ) return;
        Reload();
        opened = false;
    }

    public bool Reload(){
        Debug.Log("Do Reload");
        bool reloaded = false;
        foreach( PurchaseItem item in BaseList<PurchaseItem>.list ){
            if( gameManager.saveData.HasPurchaseId(item.id) ) continue;
            // Items already saved or not flagged added are skipped, so each purchase is recorded
            // only once.
            if( !item.added ) continue;

            // 未保存
            gameManager.saveData.AddPurchaseId(item.id);
            reloaded = true;

            DialogDescription description = new DialogDescription() {
                text = string.Format( "{0}を購入しました", item.name ),
                title = "結果",
                yesOnly = true,
                onComplete = delegate( DialogResult result ) {
                    AdDialogManager.GetInstance().Close();
                }
            };
            AdDialogManager.GetInstance().Open(description);

            SingletonMonoBehaviour<IgaworksManager>.ins.Purchase(item);
        }
        if( reloaded ){
            gameManager.Save();
            user.UpdatePurchaseSummary();
            unit.Refresh();
            auto_reload_count = 0;
            opened = false;
        }
        return reloaded;
    }

    public void Purchase( PurchaseListItem item ){
        gameManager.saveData.AddPurchaseId( item.id );
        gameManager.Save();
        user.UpdatePurchaseSummary();
        unit.Refresh();
        message.AddMessage(string.Format( "{0}を購入しました",item.name ),1);
        Destroy( item.gameObject );
    }

    /// <summary>
    /// Only Main is hidden; opened and auto_reload_count are left as they are.
    /// </summary>
    public void Close(){
        Main.SetActive(false);
    }
}
