/*
 * One material tile in the alchemy picker list. Init loads the material's sprite and shows its
 * name, remaining count and chosen count. OnClick raises the chosen count within the owned amount
 * and MAX, then hands the tile to AlchemyManager.SelectItem. Fix locks the tile once the slot
 * selection is confirmed, and Reset clears the lock and the count. Scrap tiles, flagged by
 * is_scrap, only display a quantity and ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.User;

public class AlchemyItem : MonoBehaviour {
    [SerializeField]
    Image image;

    [SerializeField]
    Text detail;

    [SerializeField]
    Text selected_text;

    [SerializeField]
    Text select_num;

    /// <summary>
    /// Quantity chosen for the recipe. Through OnClick it stays between 0 and MAX and never exceeds
    /// item.num. For scrap tiles it is the quantity received, shown as given.
    /// </summary>
    public int num = 0;
    /// <summary>
    /// Set by Fix. While it is true, OnClick ignores taps until Reset clears it.
    /// </summary>
    public bool selected = false;
    public bool is_scrap = false;

    /// <summary>
    /// Cap on how far OnClick can raise num.
    /// </summary>
    public const int MAX = 5;

    public AlchemyManager manager {
        get {
            return SingletonMonoBehaviour<AlchemyManager>.GetInstance();
        }
    }

    public InGameManager gameManager {
        get {
            return SingletonMonoBehaviour<InGameManager>.GetInstance();
        }
    }

    public PlayerUnit unit {
        get {
            return gameManager.PlayerUnit;
        }
    }

    public App.Model.User.User user {
        get {
            return unit.data;
        }
    }

    public AudioManager audio {
        get {
            return SingletonMonoBehaviour<AudioManager>.GetInstance ();
        }
    }

    public App.Model.User.Material item;

    public void Init (App.Model.User.Material item, int num = 0, bool is_scrap = false)
    {
        this.item = item;
        this.num = num;
        this.is_scrap = is_scrap;

        var resource = SingletonMonoBehaviour<ResourceManager>.GetInstance ().LoadResource<Sprite>(item.Master.resourcePath);
        image.sprite = Instantiate (resource);

        SetNum ();
    }

    void SetNum ()
    {
        // For normal tiles the shown count is owned minus chosen, so owning 4 with 2 chosen shows
        // 2. Scrap tiles show item.num unchanged.
        var max = is_scrap ? item.num : item.num - num;

        detail.text = string.Format ("{0}\n\n所持数：{1}個", item.Master.name, max);
        select_num.text = string.Format ("{0}個", num);
    }

    public void Fix ()
    {
        selected = true;
        selected_text.gameObject.SetActive (true);
    }

    public void Reset ()
    {
        selected = false;
        selected_text.gameObject.SetActive (false);
        num = 0;
        SetNum ();
    }

    public void OnClick ()
    {
        // Locked or scrap tiles neither change their count nor reach the manager.
        if (selected || is_scrap) {
            return;
        }

        // At the cap (for example item.num 3 and num 3) there is no increment, but SelectItem
        // below still runs, so the slot is refilled from this tile.
        if (item.num > num && num < MAX) {
            num++;
            SetNum ();
        }

        manager.SelectItem (this);
    }
}
