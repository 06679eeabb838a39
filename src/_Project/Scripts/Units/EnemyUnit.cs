/*
 * Shows one enemy: Create builds the unit from the InGame/Enemy/Enemy resource under the in-game
 * manager's EnemyParent, makes its data from the stage entry, copies its sprite and starts it
 * fully transparent, and Refresh writes name and HP to the labels. In, Out, Hit and Dead each wait
 * until one tween of the image completes, so a caller yielding on them waits for the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using App.Model.Master;

public class EnemyUnit : Unit {
	[SerializeField]
	private Image image;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text hpText;

	public App.Model.User.Enemy data { get; set; }

	/// <summary>
	/// 敵をプレハブから作ってEnemyParentに置く(透明な状態、Inで表示)
	/// </summary>
	public static EnemyUnit Create(StageEnemy stageEnemy) {
		var resourceManager = SingletonMonoBehaviour<ResourceManager>.GetInstance();
		var parent = SingletonMonoBehaviour<InGameManager>.GetInstance().EnemyParent;
		var unit = parent.InstanciateWithInit<EnemyUnit>(resourceManager.LoadResource("InGame/Enemy/Enemy"));

		unit.data = new App.Model.User.Enemy(stageEnemy);
		unit.image.sprite = Sprite.Instantiate(resourceManager.LoadResource<Sprite>(stageEnemy.resourcePath));
		unit.image.color = new Color(1f, 1f, 1f, 0f);
		unit.Refresh();
		return unit;
	}

	/// <summary>
	/// 登場
	/// </summary>
	public IEnumerator In(float time) {
		yield return image.FadeIn(time).WaitForCompletion();
	}

	/// <summary>
	/// 退場
	/// </summary>
	public IEnumerator Out(float time) {
		yield return image.FadeOut(time).WaitForCompletion();
	}

	/// <summary>
	/// 被弾(power: 攻撃の強さ%、強いほど大きく点滅)
	/// </summary>
	public IEnumerator Hit(float time, int power) {
		// Starting from alpha 1, power 100 fades to 0.5 in half the time and the second, Yoyo loop
		// brings it back to 1; power 200 goes down to 0.
		yield return image.DOFade(1f - power / 200f, time / 2f).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
	}

	/// <summary>
	/// 撃破
	/// </summary>
	public IEnumerator Dead(float time) {
		yield return image.FadeOut(time).WaitForCompletion();
	}

	public void Refresh() {
		nameText.text = data.name;
		hpText.text = string.Format("HP {0}/{1}", data.hp, data.hpMax);
	}
}
