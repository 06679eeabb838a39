/*
 * Entered on defeat: it disables input and loads the GameOver scene, with no click handling.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateGameOver : InGameState
{
    public InGameStateGameOver() { }

    public override void Enter() 
    {
        manager.InputEnable = false;
        SingletonMonoBehaviour<SceneManager>.GetInstance().ChangeScene("GameOver");
    }
    public override void Leave() { }
    public override void Update() { }
}
