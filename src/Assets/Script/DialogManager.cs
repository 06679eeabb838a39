/*
 * Shows one yes/no dialog: Open keeps the description and shows its text under root, OnClick goes
 * by the name of the tapped button's RectTransform and, for YesButton or NoButton, passes the
 * result to the description's onComplete, and Close hides root and drops the description.
 */
using UnityEngine;

public class DialogManager : SingletonMonoBehaviour<DialogManager> {
	[SerializeField] private RectTransform root;
	[SerializeField] private UnityEngine.UI.Text text;

	private DialogDescription dialogDescription;

	public AudioManager audio { get { return AudioManager.GetInstance(); } }

	protected override void Awake() {
		base.Awake();
		this.root.gameObject.SetActive(false);
	}

	public void Open(DialogDescription dialogDescription) {
		this.dialogDescription = dialogDescription;
		this.text.text = dialogDescription.text;
		this.root.gameObject.SetActive(true);
	}

	public void Close() {
		this.root.gameObject.SetActive(false);
		this.dialogDescription = null;
	}

	public void OnClick(RectTransform transform) {
		// With no description, as before Open or after Close, taps are ignored; OnClick itself
		// never hides the dialog.
		if (dialogDescription == null) {
			return;
		}

		switch (transform.name) {
		case "YesButton":
			this.audio.SE(SEType.Click, isFade: true, time: 0.1f);
			dialogDescription.onComplete(DialogResult.Yes);
			break;
		case "NoButton":
			this.audio.SE(SEType.Click, isFade: true, time: 0.1f);
			dialogDescription.onComplete(DialogResult.No);
			break;
		}
	}
}
