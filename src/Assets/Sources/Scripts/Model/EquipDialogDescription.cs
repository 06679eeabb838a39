/*
 * Carries the user, item type, current and new item, origin and result callback that
 * EquipDialogManager.Open reads to fill in and answer the equip dialog.
 */
using UnityEngine;
using App.Model.Master;

public class EquipDialogDescription
{
	public App.Model.User.User user;
	public ItemType type;
	public Item before;
	public Item after;
	public EquipDialogFrom from;
	public System.Action<DialogResult> onComplete = (_) => {};
	
	public EquipDialogDescription()
	{
	}
}
