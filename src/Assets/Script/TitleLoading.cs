/*
 * Animates a loading label by cycling it through zero to three dots, one step per second.
 */
using UnityEngine;
using System.Collections;

public class TitleLoading : MonoBehaviour {
	[SerializeField] private UnityEngine.UI.Text text;

	private string[] toggle = new string[] { string.Empty, ".", "..", "..." };
	/// <summary>
	/// Starts at 1, so the first tick shows one dot.
	/// </summary>
	private int count = 1;

	public void Start() {
		StartCoroutine(Toggle());
	}

	public IEnumerator Toggle() {
		while (this.gameObject.activeInHierarchy) {
			yield return new WaitForSeconds(1f);
			this.text.text = this.toggle[(this.count++) % this.toggle.Length];
		}
	}
}
