using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the equip-change dialog: Open fills the message, before and after images and stat values
/// from an EquipDialogDescription and shows the root, OnClick plays a click and passes Yes or No to
/// the description's callback, and Close destroys the sprite copies and hides the dialog. The
/// stored description is the shared state, and clicks are ignored while none is set.
/// </summary>
public class EquipDialogManager : SingletonMonoBehaviour<EquipDialogManager>
{
	[SerializeField]
	RectTransform root;
	[SerializeField]
	Text text;
	[SerializeField]
	Image imgBefore;
	[SerializeField]
	Image imgAfter;
	[SerializeField]
	Text paramBefore;
	[SerializeField]
	Text paramAfter;
	[SerializeField]
	Text coin;

	EquipDialogDescription dialogDescription;

	public AudioManager audio
	{
		get
		{
			return AudioManager.GetInstance();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		this.root.gameObject.SetActive(false);
	}
	
	public void Open(EquipDialogDescription dialogDescription)
	{
		this.dialogDescription = dialogDescription;
		// Equal points count as an upgrade; only a strictly lower new value gives the warning
		// text.
		var isDown = dialogDescription.before.point > dialogDescription.after.point;

		var name = dialogDescription.type == App.Model.Master.ItemType.Weapon ? "武器" : "防具";
		// Cleared first because only the BUY case shows the owned coin count.
		this.coin.text = string.Empty;
		switch(this.dialogDescription.from){
		case EquipDialogFrom.BUY:
			if(isDown){
				this.text.text = string.Format("今の{0}より弱くなってしまうぞ\n銀貨{1}枚で売るが、\nオススメはしない・・・。", name, dialogDescription.after.coin);
			}else{
				this.text.text = string.Format("{0}か。\n銀貨{1}枚だが買うか？", dialogDescription.after.name, dialogDescription.after.coin);
			}
			this.coin.text = string.Format("所持銀貨:{0}枚", dialogDescription.user.coin);
			break;
		case EquipDialogFrom.DROP:
			if(isDown){
				this.text.text = string.Format("{0}を拾った。\n今の{1}より性能が悪いようだ。\nそれでも装備を変更しますか？", dialogDescription.after.name, name);
			}else{
				this.text.text = string.Format("{0}を拾った。\n{1}を変更しますか？", dialogDescription.after.name, name);
			}
			break;
		case EquipDialogFrom.ALCHEMY:
			if(isDown){
				this.text.text = string.Format("{0}を錬成した。\n今の{1}より性能が悪いようだ。\nそれでも装備を変更しますか？", dialogDescription.after.name, name);
			}else{
				this.text.text = string.Format("{0}を錬成した。\n{1}を変更しますか？", dialogDescription.after.name, name);
			}
			break;
		}
		// The irreversibility note is appended after every message variant.
		this.text.text += "\n\n※変更後は元に戻せません";

		var resourceManager = ResourceManager.GetInstance();
		var sp = resourceManager.LoadResource<Sprite>(dialogDescription.before.resourcePath);
		// The sprite is copied so Close can destroy it without destroying the loaded asset.
		this.imgBefore.sprite = Object.Instantiate(sp);

		sp = resourceManager.LoadResource<Sprite>(dialogDescription.after.resourcePath);
		this.imgAfter.sprite = Object.Instantiate(sp);

		if(dialogDescription.type == App.Model.Master.ItemType.Weapon){
			// Shows the item's point plus the user's base attack for weapons, and the base defence
			// for any other type.
			this.paramBefore.text = string.Format("{0}", dialogDescription.before.point + dialogDescription.user.baseAtk);
			this.paramAfter.text = string.Format("{0}", dialogDescription.after.point + dialogDescription.user.baseAtk);
		}else{
			this.paramBefore.text = string.Format("{0}", dialogDescription.before.point + dialogDescription.user.baseDef);
			this.paramAfter.text = string.Format("{0}", dialogDescription.after.point + dialogDescription.user.baseDef);
		}


		this.root.gameObject.SetActive(true);
	}

	public void Close()
	{
		Object.Destroy(this.imgBefore.sprite);
		Object.Destroy(this.imgAfter.sprite);
		this.root.gameObject.SetActive(false);
		// Clearing the description makes OnClick ignore any click after closing.
		this.dialogDescription = null;
	}

	public void OnClick(RectTransform transform)
	{
		if (this.dialogDescription == null)
		{
			return;
		}
	
		// Buttons are told apart by their GameObject name; any other name does nothing. OnClick
		// does not close the dialog itself.
		switch(transform.name)
		{
		case "YesButton":
			this.audio.SE(SEType.Click);
			this.dialogDescription.onComplete(DialogResult.Yes);
			break;
		case "NoButton":
			this.audio.SE(SEType.Click);
			this.dialogDescription.onComplete(DialogResult.No);
			break;
		}
	}
}
