/*
 * One of the two recipe slots. A click opens the picker via AlchemyManager.SelectStart. Init
 * copies a chosen AlchemyItem's sprite, name and count into the slot, and Reset empties it.
 * selectPoint, itemId and hasItem read through selectedItem, so they need a tile to have been set
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.User;

public class AlchemySelectItem : MonoBehaviour {
    [SerializeField]
    Image image;

    [SerializeField]
    Text text;

    /// <summary>
    /// Material point times chosen count, so point 1.5 with 2 chosen gives 3.0. SelectEnd adds both
    /// slots' values to pick the recipe.
    /// </summary>
    public float selectPoint {
        get {
            return selectedItem.item.Master.point * selectedItem.num;
        }
    }

    public int itemId {
        get {
            return selectedItem.item.id;
        }
    }

    /// <summary>
    /// True while the owned amount still covers the chosen count.
    /// </summary>
    public bool hasItem {
        get {
            return selectedItem.item.num >= selectedItem.num;
        }
    }

    public AlchemyItem selectedItem = null;

    public AlchemyManager manager
    {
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

    public void Reset ()
    {
        selectedItem = null;
        // Alpha 0 hides the icon while the slot is empty. Init restores alpha 1.
        image.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
        text.text = string.Empty;
    }

    public void Init (AlchemyItem selectedItem)
    {
        this.selectedItem = selectedItem;

        var resource = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource<Sprite>(selectedItem.item.Master.resourcePath);
        image.sprite = Instantiate (resource);
        image.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

        text.text = string.Format("{0}\n{1}個", selectedItem.item.Master.name, selectedItem.num);
    }

    public void OnClick ()
    {
        audio.SE (SEType.Click, true, 0.1f);
        manager.SelectStart (this);
    }
}
