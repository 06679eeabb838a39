/*
 * Runs the title screen: it switches between the top, start and other submenus, opens overlay
 * panels and enters the game. Loading of master data starts once per process, and until it
 * finishes, Update shows the loading indicator and OnClick ignores every button. Once loading is
 * done, Update checks once for a save and shows the continue and book buttons only if one exists.
 */
using UnityEngine;

public class TitleMenu : MonoBehaviour {
	[SerializeField] private RectTransform topMenu;
	[SerializeField] private RectTransform startMenu;
	[SerializeField] private RectTransform otherMenu;

	[SerializeField] private GameObject loading;

	[SerializeField] private GameObject debug;
	[SerializeField] private GameObject howTo;
	[SerializeField] private GameObject credit;

	[SerializeField] private UnityEngine.UI.Button continueButton;
	[SerializeField] private UnityEngine.UI.Button debugButton;
	[SerializeField] private UnityEngine.UI.Button bookButton;

	private bool inputEnable = false;

	private bool saveCheck = false;

	/// <summary>
	/// Static, so returning to the title scene does not start master initialization again.
	/// </summary>
	static bool masterInitStart = false;

	public AudioManager audio { get { return AudioManager.GetInstance(); } }

	private void Awake() {
		this.topMenu.gameObject.SetActive(true);
		this.startMenu.gameObject.SetActive(false);
		this.otherMenu.gameObject.SetActive(false);

		// Hidden until Update has checked for a save after master data loads.
		this.continueButton.gameObject.SetActive(false);
		this.debugButton.gameObject.SetActive(Util.IsDebug);
		this.bookButton.gameObject.SetActive(false);

		this.audio.Change(MusicType.Title, isFade: true, time: 0.5f);
		this.audio.RandStop();

		this.inputEnable = true;
	}

	public void Start() {
		if (!masterInitStart) {
			StartCoroutine(App.Model.Master.Init.Do());
			masterInitStart = true;
		}
	}

	public void Update() {
		this.loading.SetActive(!App.Model.Master.Init.Done);

		// saveCheck limits the save lookup to the first frame after loading finishes.
		if (App.Model.Master.Init.Done && this.saveCheck == false) {
			this.continueButton.gameObject.SetActive(GameManager.GetInstance().hasSaveGame);
			this.bookButton.gameObject.SetActive(GameManager.GetInstance().hasSaveGame);
			this.saveCheck = true;
		}
	}

	public void OnClick(RectTransform transform) {
		if (!this.inputEnable || !App.Model.Master.Init.Done ) {
			return;
		}

		// Every accepted click plays the click sound, even for names that match no case.
		this.audio.SE(SEType.Click, isFade: true, time: 0.1f);

		Debug.LogFormat("OnClick(name = {0})", transform.name);

		switch (transform.name) {
		case "StartButton":
			this.topMenu.gameObject.SetActive(false);
			this.startMenu.gameObject.SetActive(true);
			break;
		case "BookButton":
			SceneManager.GetInstance().ChangeScene("Book");
			break;
		case "OtherButton":
			this.topMenu.gameObject.SetActive(false);
			this.otherMenu.gameObject.SetActive(true);
			break;
		case "StartReturnButton":
			this.startMenu.gameObject.SetActive(false);
			this.topMenu.gameObject.SetActive(true);
			break;
		case "NewGameButton": {
				// Input is locked after entering, so a repeated click does nothing. NewGameButton
				// passes true and ContinueButton passes false.
				GameManager.GetInstance().EnterInGame (true);
				this.inputEnable = false;
				break;
			}
		case "ContinueButton": {
				GameManager.GetInstance().EnterInGame(false);
				this.inputEnable = false;
				break;
			}
		case "DebugButton":
			this.debug.SetActive(true);
			break;
		case "OtherReturnButton":
			this.otherMenu.gameObject.SetActive(false);
			this.topMenu.gameObject.SetActive(true);
			break;

		case "HelpButton":
			break;
		case "HowToButton":
			this.howTo.SetActive(true);
			break;
		case "HowToCloseButton":
			this.howTo.SetActive(false);
			break;
		case "WebButton":
			// Opens an external web page in the system browser.
			Application.OpenURL("http://studio.example/game/app");
			break;
		case "CreditButton":
			this.credit.SetActive(true);
			break;
		case "CreditCloseButton":
			this.credit.SetActive(false);
			break;
		}

	}

}
