// Stand-in for the Adfurikun ad SDK: no ad is shown. A movie utility is prepared a moment after
// initialize; playing sends the SDK's status callbacks to the source object through SendMessage on
// later frames (start, finish or — when the viewerStops setting is on — stop, then close; with the
// viewerCloses setting, close alone follows start), each as an ArrayList {status, app id, ad network
// key}. An interstitial closes a moment after it is shown.
using System.Collections;
using UnityEngine;

public abstract class AdfurikunMovieUtility : MonoBehaviour
{
	public enum ADF_MovieStatus { NotPrepared, OnInitializeSuccess, OnShowADStart, OnMovieFinish, OnMovieStop, OnMovieClose }

	/// Stand-in setting: the viewer stops each movie before its end.
	public static bool viewerStops;

	/// Stand-in setting: the viewer closes each movie before its end, with no finish or stop status.
	public static bool viewerCloses;

	public string appID = "stand-in";

	GameObject source;
	bool prepared;

	protected abstract string Callback { get; }

	protected void SetSource(GameObject source) { this.source = source; }

	protected bool IsPrepared() { return prepared; }

	protected void Initialize() { Engine.After(0.1f, () => prepared = true); }

	protected void PlayMovie()
	{
		if (!prepared || source == null) return;
		prepared = false;
		Debug.Log("Adfurikun: " + Callback + " movie plays");
		Send(0.1f, ADF_MovieStatus.OnShowADStart);
		if (!viewerCloses) Send(1f, viewerStops ? ADF_MovieStatus.OnMovieStop : ADF_MovieStatus.OnMovieFinish);
		Send(1.2f, ADF_MovieStatus.OnMovieClose);
	}

	void Send(float after, ADF_MovieStatus status)
	{
		var target = source;
		Engine.After(after, () => target.SendMessage(Callback, new ArrayList { (int)status, appID, "stand-in" }));
	}
}

public class AdfurikunMovieRewardUtility : AdfurikunMovieUtility
{
	protected override string Callback { get { return "MovieRewardCallback"; } }

	public void setMovieRewardSrcObject(GameObject source) { SetSource(source); }

	public bool isPreparedMovieReward() { return IsPrepared(); }

	public void initializeMovieReward() { Initialize(); }

	public void playMovieReward() { PlayMovie(); }
}

public class AdfurikunMovieInterstitialUtility : AdfurikunMovieUtility
{
	protected override string Callback { get { return "MovieInterstitialCallback"; } }

	public void setMovieInterstitialSrcObject(GameObject source) { SetSource(source); }

	public bool isPreparedMovieInterstitial() { return IsPrepared(); }

	public void initializeMovieInterstitial() { Initialize(); }

	public void playMovieInterstitial() { PlayMovie(); }
}

public class AdfurikunUtility : MonoBehaviour
{
	public void showIntersAd(GameObject target, int index)
	{
		Debug.Log("Adfurikun: interstitial ad " + index);
		Engine.After(1f, () => target.SendMessage("AdfurikunIntersAdClose", index));
	}
}
