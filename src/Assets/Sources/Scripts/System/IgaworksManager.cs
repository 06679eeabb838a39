using UnityEngine;
using IgaworksUnityAOS;

public class IgaworksManager : SingletonMonoBehaviour<IgaworksManager>
{
	protected override void Awake()
	{
		base.Awake();

		IgaworksUnityPluginAOS.InitPlugin();

		#if UNITY_5_3_OR_NEWER
		Debug.Log("Current Unity version is UNITY_5_3_OR_NEWER");
		#endif
		Load();

	}

	public void Load(){
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("Start");
	}

	public void Levelup(int lv){
		string strLv = string.Format("LVUP_{0}", lv);
		IgaworksUnityPluginAOS.Adbrix.retention(strLv);
	}

	public void NewGame(){
		//ニューゲーム
		IgaworksUnityPluginAOS.Adbrix.retention("NewGameStart");
	}
	public void ContinueGame(){
		//既にデータがあった場合つづきから
		IgaworksUnityPluginAOS.Adbrix.retention("ContinueGameStart");
	}
	public void OpenItemStore(){
		IgaworksUnityPluginAOS.Adbrix.retention("OpenItemStore");
	}
	public void Purchase(App.Model.Master.PurchaseItem item)
	{
		string campaignGrpKey = System.Enum.GetName (typeof(App.Model.Master.PurchaseItemEffectType), item.effect_type);
		IgaworksUnityPluginAOS.Adbrix.purchase(item.id.ToString(), item.store_id, item.name, item.price,
		                                       1, IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW, campaignGrpKey);
	}

	public void Alchemy(int id){
		string strAlchemy = string.Format("Alchemy_{0}", id);
		IgaworksUnityPluginAOS.Adbrix.retention(strAlchemy);
	}

	public void StageClear(int id){
		string str_rt = string.Format("StageClear_{0}", id);
		IgaworksUnityPluginAOS.Adbrix.retention(str_rt);
	}

	public void AdPlay(AdType type){
		string str_rt = string.Format("Adplay_{0}", type.ToString("g"));
		IgaworksUnityPluginAOS.Adbrix.retention(str_rt);
	}


	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Debug.Log("go to Background");
			IgaworksUnityPluginAOS.Common.endSession();
		} else {
			Debug.Log("go to Foreground");
			IgaworksUnityPluginAOS.Common.startSession();
		}
	}
}
