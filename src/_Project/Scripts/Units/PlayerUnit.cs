/*
 * Displays the player's data: Refresh writes name, level, HP, attack, defence and stage progress
 * into the status text, then the coin count into every coin label the in-game manager's menu
 * lists.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.User;

public class PlayerUnit : Unit {
	[SerializeField]
	private Text status;

	public User data { get; set; }

	public InGameManager manager { get { return SingletonMonoBehaviour<InGameManager>.GetInstance(); } }

	/// <summary>
	/// ステータスと所持銀貨の表示を更新
	/// </summary>
	public void Refresh() {
		status.text = string.Format("{0}  Lv{1}\nHP {2}/{3}  攻撃力 {4}  防御力 {5}\nStage{6}  {7}/{8}",
			data.name, data.lv, data.hp, data.hpMax, data.atk, data.def, data.stage_id, data.prg, data.MaxProgress);

		foreach (var text in manager.Menu.CoinTexts) {
			text.text = string.Format("銀貨 {0}枚", data.coin);
		}
	}
}
