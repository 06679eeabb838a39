/*
 * Drives ad playback for the in-game scene and turns a finished video into a reward. Play shows a
 * randomly gated interstitial and locks input until one of the close handlers unlocks it.
 * PlayReward and PlayInterstitial record the target and reset result, then start the video once it
 * is prepared. The status callbacks set result and, on close, call Finish. Finish restores audio
 * and, depending on result and target, changes the game state or opens result dialogs through
 * AdDialogManager.
 */
using UnityEngine;
using System.Collections;
using System;
using com.revolab.goodad;
using App.Model.User;

public class AdManager : SingletonMonoBehaviour<AdManager> {

	// AdfurikunMovieInterstitialUtilityコンポーネント
	public AdfurikunMovieInterstitialUtility mi;
	public AdfurikunMovieRewardUtility mr;
	public AdfurikunUtility au;
	/// <summary>
	/// Reward kind set by the last PlayReward or PlayInterstitial call; Finish and the coin dialog
	/// callbacks branch on it.
	/// </summary>
	public AdType target;
	/// <summary>
	/// Reset to false when a video starts, and only the OnMovieFinish status sets it true. Finish
	/// reads it when the close status arrives.
	/// </summary>
	public bool result = false;

	/// <summary>
	/// Stays at 0 until the first resume, then stays at 1 for the rest of the session.
	/// </summary>
	private int showCount = 0;


	public GameManager gameManager { get { return GameManager.GetInstance(); } }

	public InGameManager manager { get { return InGameManager.GetInstance(); } }

	public PlayerUnit playerUnit { get { return this.manager.PlayerUnit; } }
	public User user { get { return this.playerUnit.data; } }

	public EnemyUnit enemyUnit { get { return this.manager.EnemyUnit; } }
	public Enemy enemy { get { return this.enemyUnit.data; } }

	public InGameMessage message { get { return this.manager.Message; } }

	public AudioManager audio { get { return AudioManager.GetInstance(); } }

	protected override void Awake() {
		base.Awake();
	}

	void Start() {
	}

	private void OnApplicationPause(bool pauseStatus) {
		// This runs on resume only. The first resume just counts, and every later one calls
		// Play(2), which shows an interstitial about half the time.
		if (!pauseStatus) {
			if (this.showCount == 0) {
				this.showCount++;
			}
			else {
				Debug.Log("show");
				Play(2);
			}

		}
	}

	/// <summary>
	/// A show_ratio n above 1 shows the ad with chance 1/n, because Next(0, n) yields 0 to n-1; for
	/// example, 4 gives 25%. Values of 1 or less always show it.
	/// </summary>
	public void ShowGoodAd(int show_ratio = 1) {
		if (show_ratio > 1) {
			System.Random rand = new System.Random();
			if (rand.Next(0, show_ratio) != 0){
				return;
			}
		}

		GoodAdBinding.showDefault();
	}

	public void ShowGoodAdFull(int show_ratio = 1) {
		if (show_ratio > 1) {
			System.Random rand = new System.Random();
			if (rand.Next(0, show_ratio) != 0) {
				return;
			}
		}

		GoodAdBinding.showDefault();
	}

	//-----------------------------
	// 表示処理
	//-----------------------------
	public void Play(int show_ratio = 1) {
		if (show_ratio > 1) {
			System.Random rand = new System.Random();
			if (rand.Next(0, show_ratio) != 0) {
				return;
			}
		}


		Debug.Log("adPlay");

		// Input stays locked until AdfurikunIntersAdClose runs; the custom-close, cancel and
		// not-displayed handlers all call it as well.
		manager.InputEnable = false;
		au.showIntersAd(this.gameObject, 0);
	}

	//-----------------------------
	// 広告を閉じる時の処理（インタースティシャル）
	//-----------------------------
	void AdfurikunIntersAdClose(int index = 0) {
		Debug.Log("adClose");

		manager.InputEnable = true;

	}

	void AdfurikunIntersAdCustomClose(int index = 0) {
		Debug.Log("AdfurikunIntersAdCustomClose");

		// AdfurikunIntersAdCloseの該当箇所を呼び出し
		AdfurikunIntersAdClose(0);
	}

	void cancelIntersAd() {
		Debug.Log("cancelIntersAd");
		AdfurikunIntersAdClose(0);
	}

	void AdfurikunIntersAdNotDisplayed(int index) {
		// 動画未表示に対応したい場合（動画取得したが動画再生まで行われなかった）
		Debug.Log("AdfurikunIntersAdNotDisplayed");

		// AdfurikunIntersAdCloseの該当箇所を呼び出し
		AdfurikunIntersAdClose(0);
	}

	public void PlayReward(AdType type) {
		this.target = type;
		this.result = false;

		mr.setMovieRewardSrcObject(this.gameObject);
		// A prepared video plays at once; otherwise the SDK is initialized and
		// WaitPrepareMovieReward plays the video when it is ready.
		if (mr.isPreparedMovieReward()) {
			mr.playMovieReward();
		}
		else {
			mr.initializeMovieReward();
			StartCoroutine(WaitPrepareMovieReward());
		}
	}

	public IEnumerator WaitPrepareMovieReward() {
		// Checks once per frame, and playback starts on the first frame that reports the video as
		// prepared.
		while (!mr.isPreparedMovieReward()) {
			yield return null;
		}

		mr.playMovieReward();
	}

	public void PlayInterstitial(AdType type) {
		this.target = type;
		this.result = false;
		mi.setMovieInterstitialSrcObject(this.gameObject);
		if (mi.isPreparedMovieInterstitial()) {
			mi.playMovieInterstitial();
		}
		else {
			mi.initializeMovieInterstitial();
			StartCoroutine(WaitPrepareMovieInterstitial());
		}
	}

	public IEnumerator WaitPrepareMovieInterstitial() {
		while (!mi.isPreparedMovieInterstitial()) {
			yield return null;
		}

		mi.playMovieInterstitial();
	}


	//-----------------------------
	// 広告ステータスで各処理をコールする
	//-----------------------------
	void MovieRewardCallback(System.Collections.ArrayList vars) {
		// vars holds the status code, then the app ID and the network key; only the status is
		// used.
		int movieMsg = (int)vars[0];        // 動画のステータス取得
		string appID = (string)vars[1];     // 表示した広告のAppID取得
		string adnetworkKey = (string)vars[2];     // 表示した広告のAdNetworkKey取得


		AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)movieMsg;
		Debug.Log(status);

		switch (status) {
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.OnInitializeSuccess:   //初期化完了した時に実行したい場合
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.OnShowADStart:      // 広告を開始した時
			// Game audio is paused with a 0.5 second fade while the video runs; Finish restarts
			// it.
			this.audio.Pause(time: 0.5f, fade: true);
			this.audio.RandStop();
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.OnMovieFinish:      // 動画が最後まで再生完了した時
			this.result = true;
			Debug.Log("Success");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.OnMovieStop:        // ユーザーが動画をストップした時
			this.result = false;
			Debug.Log("Failed");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.OnMovieClose:       // 広告を閉じた時
			Debug.Log("Close");

			// Reinitializing after close prepares the next video. Finish runs only on this status,
			// after a finish or stop status has already set result.
			mr.initializeMovieReward();
			
			this.Finish(count: 1);

			break;
		}
	}

	//-----------------------------
	// 広告ステータスで各処理をコールする
	//-----------------------------
	void MovieInterstitialCallback(System.Collections.ArrayList vars) {
		int movieMsg = (int)vars[0];        // 動画のステータス取得
		string appID = (string)vars[1];     // 表示した広告のAppID取得
		string adnetworkKey = (string)vars[2];     // 表示した広告のAdNetworkKey取得
		
		AdfurikunMovieInterstitialUtility.ADF_MovieStatus status = (AdfurikunMovieInterstitialUtility.ADF_MovieStatus)movieMsg;
		Debug.Log(status);

		switch (status) {
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.OnInitializeSuccess:   //初期化完了した時に実行したい場合
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.OnShowADStart:      // 広告を開始した時
			this.audio.Pause(time: 0.5f, fade: true);
			this.audio.RandStop();
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.OnMovieFinish:      // 動画が最後まで再生完了した時
			this.result = true;
			Debug.Log("Success");
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.OnMovieStop:        // ユーザーが動画をストップした時
			this.result = false;
			Debug.Log("Failed");
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.OnMovieClose:       // 広告を閉じた時
			Debug.Log("Close");

			// Same close handling as the reward callback: reinitialize, then Finish.
			mi.initializeMovieInterstitial();

			this.Finish(count: 1);

			break;
		}
	}

	public void Finish(int count = 1) {
		this.audio.Restart(time: 0.5f, fade: true);
		this.audio.RandStart();
		// Orientation is set back to portrait after the video.
		Screen.orientation = ScreenOrientation.Portrait;
		
		// On failure, Continue goes to game over, Coin and ContinueCoin return to progress, and
		// the other targets keep their state. The method returns before the tracking call at the
		// end.
		if (!this.result) {
			this.message.AddMessage("動画再生が完了しませんでした。", wait: 1f);
			switch (this.target) {
			case AdType.Continue:
				this.manager.State.ChangeState(new InGameStateGameOver());
				break;
			case AdType.Alchemy:
				break;
			case AdType.Coin:
			case AdType.ContinueCoin:
				this.manager.State.ChangeState(new InGameStateProgress());
				break;
			}
			return;
		}

		switch (this.target) {
		case AdType.Continue:
			user.TryRevive();
			this.playerUnit.Refresh();
			this.manager.State.ChangeState(new InGameStatePlayerTurn());
			message.AddMessage("コンテニュー。HPが最大回復。", wait: 1f);
			break;
		
		case AdType.Alchemy: {
				// 3600 matches the one hour reported in the dialog text.
				user.ShortingAlchemy(3600);
				// Input stays locked until the result dialog's button is pressed.
				this.manager.InputEnable = false;
				var dialog = new DialogDescription() {
					text = "錬金完了までの時間が一時間短縮した",
					yesOnly = true,
					title = "結果",
					onComplete = (result) => {
						this.manager.InputEnable = true;
						AdDialogManager.ins.Close();
					}
				};
				AdDialogManager.ins.Open(dialog);
			}
			break;
		case AdType.Coin:
		case AdType.Shop:
		case AdType.AlchemyCoin:
		case AdType.ContinueCoin: {
				this.manager.InputEnable = false;
				var rand = new System.Random();
				// The upper bound of Next is exclusive, so the reward is 10 to 15 coins.
				var coin = rand.Next(10, 16);
				user.coin += coin;
				this.playerUnit.Refresh();
				var dialog = new DialogDescription() {
					text = string.Format("銀貨 {0}枚を入手した", coin),
					title = "結果",
					yesOnly = true,
					onComplete = (result) => {
						// Only a Coin reward gets a 1-in-4 chance (Next(0, 4) == 0) of an offer to
						// watch another video. The offer opens while this dialog is still open, so
						// Open queues it, and the Close below shows it 0.1 seconds later.
						if (this.target == AdType.Coin && rand.Next(0, 4) == 0) {

							var coinDialog = new DialogDescription() {
								text = "連続獲得チャンスの到来だ\n\n先々何が起こるか分からない。\n見てみようか？\n\n※10枚〜15枚ランダム入手",
								onComplete = (result2) => {
									if (result2 == DialogResult.Yes) {
										this.manager.InputEnable = true;
										// Yes plays another reward video as ContinueCoin, whose
										// Finish never makes a further offer because the check
										// above requires Coin.
										PlayReward(AdType.ContinueCoin);
									}
									else {
										// No shows an interstitial gated by the
										// AD_TRIGGER.COIN_DEATH ratio, then returns to progress.
										Play(show_ratio: AD_TRIGGER.COIN_DEATH);
										this.manager.State.ChangeState(new InGameStateProgress());
										this.manager.InputEnable = true;
									}
									AdDialogManager.ins.Close();
								}
							};
							AdDialogManager.ins.Open(coinDialog);

						}
						else {
							this.manager.InputEnable = true;
							// Shop and AlchemyCoin rewards leave the game state unchanged.
							if (target == AdType.Coin || target == AdType.ContinueCoin) {
								this.manager.State.ChangeState(new InGameStateProgress());
							}
						}
						AdDialogManager.ins.Close();
					}
				};
				AdDialogManager.ins.Open(dialog);
			}
			break;
			
		}
		
		// Reached only after a successful video, for every target.
		IgaworksManager.ins.AdPlay(this.target);
	}
}
