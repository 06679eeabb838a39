/*
 * Debug screen that parses stage, level, weapon and armor ids from input fields into the static
 * DebugPlayData. OnClick then marks that data active and enters the game. Each setter keeps the
 * previous value when the text is not an integer.
 */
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
		int value;
		if (!int.TryParse(this.stage.text, out value)) {
			return;
		}

		DebugPlayData.stageId = value;
	}

	public void Level() {
		int value;
		if (!int.TryParse(this.lv.text, out value)) {
			return;
		}

		DebugPlayData.level = value;
	}

	public void WeaponId() {
		int value;
		if (!int.TryParse(this.weapon.text, out value)) {
			return;
		}

		DebugPlayData.weaponId = value;
	}

	public void ArmorId() {
		int value;
		if (!int.TryParse(this.armor.text, out value)) {
			return;
		}

		DebugPlayData.armorId = value;
	}

	public void OnClick () {
		DebugPlayData.active = true;
		// Passes true, the same argument as the title menu's new game button.
		GameManager.GetInstance().EnterInGame (true);
	}
}
