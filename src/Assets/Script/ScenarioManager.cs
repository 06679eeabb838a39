/*
 * Plays a scenario as a sequence of image-and-message scenes advanced by a Next button. Play fades
 * out, loads the scenario group for an id, activates this object and shows the first scene. Each
 * click locks input; then Next shows the following scene, or End fades out, runs the stored
 * callback and hides the object. inputEnable blocks clicks while a scene transition is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class ScenarioManager : SingletonMonoBehaviour<ScenarioManager> {
	[SerializeField] private UnityEngine.UI.Image image;
	[SerializeField] private UnityEngine.UI.Text text;

	public UnityEngine.UI.Image Image { get { return this.image; } }
	public UnityEngine.UI.Text Text { get { return this.text; } }

	private bool inputEnable = false;

	protected App.Model.Master.ScenarioGroup scenarios;

	protected Action callback;

	public AudioManager audio { get { return AudioManager.GetInstance(); } }

	protected override void Awake() {
		base.Awake();
	}

	public IEnumerator Play(int id, Action callback = null) {
		this.audio.Change(MusicType.Scenario, isFade: true, time: 0.5f);

		yield return TransitionManager.GetInstance().FadeOut(0.5f);

		this.inputEnable = true;

		this.scenarios = App.Model.Master.Scenarios.CreateGroup(id);
		this.callback = callback;

		// The object is activated before StartCoroutine because Unity does not start coroutines on
		// an inactive object.
		this.gameObject.SetActive(true);
		StartCoroutine(Next(true));

		yield return TransitionManager.GetInstance().FadeIn(0.5f);
	}

	public IEnumerator Next(bool first = false) {
		var scene = this.scenarios.GetNext();

		// With no further scene, the coroutine ends without turning input back on.
		if (scene == null) {
			yield break;
		}

		if (first) {
			this.Image.sprite = CreateSprite(scene.resourceName);
			this.Text.text = scene.message;
		}
		else {
			this.Text.text = string.Empty;
			// A new image fades out and in around the swap; the same image just pauses 0.25
			// seconds with the text cleared.
			if (this.scenarios.isChangeResource) {
				yield return TransitionManager.GetInstance().FadeOut(0.5f);
				this.Image.sprite = CreateSprite(scene.resourceName);
				this.Text.text = scene.message;
				yield return TransitionManager.GetInstance().FadeIn(0.5f);
			}
			else {
				yield return new WaitForSeconds(0.25f);
				this.Text.text = scene.message;
			}
		}
		this.inputEnable = true;
	}

	public IEnumerator End() {
		yield return TransitionManager.GetInstance().FadeOut(0.5f);

		if (this.callback != null) {
			this.callback();
		}
		// The fade-in runs on GameManager because deactivating this object below would stop
		// coroutines started on it.
		GameManager.GetInstance().StartCoroutine(TransitionManager.GetInstance().FadeIn(0.5f));

		this.gameObject.SetActive(false);

		this.inputEnable = false;
	}

	private Sprite CreateSprite(string path) {
		var resource = ResourceManager.GetInstance().LoadResource<Sprite>(path);
		var sprite = Sprite.Instantiate(resource);
		return sprite;
	}

	public void OnClick(RectTransform transform) {
		if (!this. inputEnable) {
			return;
		}

		switch (transform.name) {
		case "NextButton":
			this.inputEnable = false;
			this.audio.SE(SEType.Click, isFade: true, time: 0.1f);
			if (this.scenarios.hasNext) {
				StartCoroutine(Next());
			}
			else {
				StartCoroutine(End());
			}
			break;
		}
	}

}
