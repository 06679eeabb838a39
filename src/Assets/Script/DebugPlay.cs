using UnityEngine;

public static class DebugPlayData {
	public static bool active = false;

	public static int stageId = 1;
	public static int level = 1;
	public static int weaponId = 1;
	public static int armorId = 1;

}

public class DebugPlay : MonoBehaviour {
	[SerializeField] private UnityEngine.UI.InputField stage;
	[SerializeField] private UnityEngine.UI.InputField lv;
	[SerializeField] private UnityEngine.UI.InputField weapon;
	[SerializeField] private UnityEngine.UI.InputField armor;

	public void StageId() {
		if (this.stage.text == string.Empty) {
			return;
		}

		DebugPlayData.stageId = int.Parse(this.stage.text);
	}

	public void Level() {
		if (this.lv.text == string.Empty) {
			return;
		}

		DebugPlayData.level = int.Parse(this.lv.text);
	}

	public void WeaponId() {
		if (this.weapon.text == string.Empty) {
			return;
		}

		DebugPlayData.weaponId = int.Parse(this.weapon.text);
	}

	public void ArmorId() {
		if (this.armor.text == string.Empty) {
			return;
		}

		DebugPlayData.armorId = int.Parse(this.armor.text);
	}

	public void OnClick () {
		DebugPlayData.active = true;
		GameManager.GetInstance().EnterInGame (true);
	}
}
