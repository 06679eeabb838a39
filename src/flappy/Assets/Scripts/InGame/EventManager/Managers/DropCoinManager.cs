/*
 * Shows a dropped coin by loading the sprite at DropCoin.GetPath(num) and putting a copy on the
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Master;

public class DropCoinManager : EventManagerBase<DropCoinManager> {
    [SerializeField]
    Image image;

    public void Set (int num)
    {
        var sprite = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource<Sprite>(DropCoin.GetPath(num));
        image.sprite = Instantiate (sprite);
    }
}
