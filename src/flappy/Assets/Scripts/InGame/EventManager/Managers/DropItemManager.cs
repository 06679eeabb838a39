/*
 * Handles an item found in the field. Regist stores the item together with a completion callback.
 * The coroutine Process shows the item's sprite and a pickup message. Materials then finish at
 * once; weapons and armor open an equip dialog against the current weapon or armor. Input stays
 * disabled until one of these paths calls Call and turns input back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using App.Model.Master;

public class DropItemManager : EventManagerBase<DropItemManager> {
    [SerializeField]
    Image image;

    public Item item;

    /// <summary>
    /// Stores the item before passing the callback to the base Regist, which Process later relies
    /// on.
    /// </summary>
    public void Regist (Item item, System.Action callback = null)
    {
        this.item = item;
        Regist (callback);
    }

    public IEnumerator Process ()
    {
        inGameManager.InputEnable = false;

        var resource = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource<Sprite>(item.resourcePath);
        image.sprite = Instantiate (resource);

        switch (item.type) {
        case ItemType.Weapon:
            message.AddMessage(string.Format("武器「{0}」を拾った。", item.name), 1.0f);
            break;

        case ItemType.Armor:
            message.AddMessage(string.Format("防具「{0}」を拾った。", item.name), 1.0f);
            break;

        case ItemType.Material:
            // Only materials go into the inventory here, one at a time. Weapons and armor are
            // handled through the dialog below.
            user.materials.Add (item.id, 1);
            message.AddMessage(string.Format("素材「{0}」を拾った", item.name), 1.0f);
            break;
        }

        yield return message.Wait ();

        // Materials skip the equip dialog and finish as soon as the message has been read.
        if (item.isMaterial) {
            Call ();
            inGameManager.InputEnable = true;
            yield break;
        }

        Item before;
        if (item.isWeapon) {
            before = user.Weapon;
        } else {
            before = user.Armor;
        }

        var description = new EquipDialogDescription () {
            user = user,
            before = before,
            after = item,
            type = item.type,
            from = EquipDialogFrom.DROP,
            onComplete = (result) => {
                // Yes equips and refreshes the unit. Either answer closes the dialog, calls Call
                // and re-enables input.
                if(result == DialogResult.Yes) {
                    user.ChangeEquip(item);
                    unit.Refresh();
                    item = null;
                }
                SingletonMonoBehaviour<EquipDialogManager>.GetInstance().Close();
                Call();
                inGameManager.InputEnable = true;
            }
        };

        SingletonMonoBehaviour<EquipDialogManager>.GetInstance().Open(description);
    }
}
