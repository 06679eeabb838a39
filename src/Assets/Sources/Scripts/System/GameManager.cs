using UnityEngine;

/// <summary>
/// Persistent singleton holding the user and save data across scenes. Update loads the save once
/// SaveManager exists, creating an empty GameSaveData when none is stored, and EnterInGame records
/// whether a new game starts before loading the InGame scene.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager> 
{
	bool isNewGame;
	public App.Model.User.User userData;
	public GameSaveData saveData;
	bool saveLoaded;
	public bool IsNewGame
	{
		get { 
			return isNewGame;
		}
		set {
			isNewGame = value; 
		}
	}

	public bool hasSaveGame
	{
		get
		{
			// True only when loaded save data includes a user; a fresh GameSaveData has none.
			return (saveData != null && saveData.user != null);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void Update()
	{
		// Runs once: saveLoaded is set before loading, and nothing happens until a SaveManager
		// instance exists.
		if(!SaveManager.IsNull && !saveLoaded){
			saveLoaded = true;
			if(SaveManager.GetInstance().Has<GameSaveData>()){
				saveData = SaveManager.GetInstance().Load<GameSaveData>();
			}else{
				saveData = new GameSaveData();
			}
		}
	}
	#region Save & Load
	public void Save(){
		SaveManager.GetInstance().Save<GameSaveData>(saveData);
	}
	#endregion
	#region UnityEvent
	public void EnterInGame(bool isNewGame)
	{
		this.isNewGame = isNewGame;
		SceneManager.GetInstance().ChangeScene("InGame");
	}
	#endregion
}
