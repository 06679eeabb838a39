/*
 * Entered when the game is cleared: it disables input and loads the Clear scene, with no click
 * handling.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateClear : InGameState
{
    public InGameStateClear() { }

    public override void Enter() 
    {
        manager.InputEnable = false;
        SingletonMonoBehaviour<SceneManager>.GetInstance().ChangeScene("Clear");
    }
    public override void Leave() { }
    public override void Update() { }
}
