/*
 * Shows one modal ad dialog at a time and queues any further requests. Open fills the title and
 * text from a DialogDescription and shows either the single-button or the two-button panel.
 * OnClick passes the pressed button to that description's onComplete callback, which must call
 * Close itself because the dialog never closes on its own. Close hides the panel and, after a
 * short delay, opens the next queued description in arrival order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdDialogManager : SingletonMonoBehaviour<AdDialogManager> {
	[SerializeField] private RectTransform root;
	[SerializeField] private UnityEngine.UI.Text text;
	[SerializeField] private UnityEngine.UI.Text title;
	[SerializeField] private GameObject YesNo;
	[SerializeField] private GameObject Yes;

	private DialogDescription dialogDescription;

	/// <summary>
	/// True from Open until Close; while it is set, Open only queues the description.
	/// </summary>
	public bool isOpend = false;

	Queue<DialogDescription> queue = new Queue<DialogDescription>();


	public AudioManager audio { get { return AudioManager.GetInstance(); } }

	protected override void Awake() {
		base.Awake();
		this.root.gameObject.SetActive(false);
	}

	public void Open(DialogDescription dialogDescription) {
		if (isOpend) {
			queue.Enqueue(dialogDescription);
			return;
		}

		isOpend = true;

		this.dialogDescription = dialogDescription;

		// An empty title falls back to a fixed default label.
		if (dialogDescription.title != string.Empty) {
			this.title.text = dialogDescription.title;
		}
		else {
			this.title.text = "広告";
		}
		this.text.text = dialogDescription.text;
		YesNo.SetActive(!dialogDescription.yesOnly);
		Yes.SetActive(dialogDescription.yesOnly);

		this.root.gameObject.SetActive(true);
	}

	public void Close() {
		isOpend = false;
		this.root.gameObject.SetActive(false);
		this.dialogDescription = null;
		
		// The next dialog opens from a coroutine 0.1 seconds later; with an empty queue the
		// coroutine ends at once.
		StartCoroutine(queueOpen());
	}
	
	public IEnumerator queueOpen() {
		if (queue.Count == 0) {
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		Open(queue.Dequeue());
	}

	public void OnClick(RectTransform transform) {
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
