/*
 * Loads the user on entering the scene and moves straight to progress. The user comes from debug
 * play data when debug mode and DebugPlayData are both active, from a fresh User for a new game or
 * when no save exists, and otherwise from the saved game. The same object is set on the player
 * unit and on GameManager. The state then records purchases and turns on the overlay effect when
 * the user is on the last stage.
 */
using UnityEngine;
using App.Model.Master;
using App.Model.User;

public class InGameStateInit : InGameState
{
    public InGameStateInit() { }

    public override void Enter()
    {
        var gameManager = SingletonMonoBehaviour<GameManager>.GetInstance();
        if (Util.IsDebug && DebugPlayData.active)
        {
            var user = new User()
            {
                stage_id = DebugPlayData.stageId,
                weapon_id = DebugPlayData.weaponId,
                armor_id = DebugPlayData.armorId,
            };
            user.TryTargetLevel(DebugPlayData.level);
            playerUnit.data = user;
            gameManager.userData = user;
        }
        else if (gameManager.IsNewGame || !gameManager.hasSaveGame)
        {
            var user = new User();
            playerUnit.data = user;
            gameManager.userData = user;
            SingletonMonoBehaviour<IgaworksManager>.ins.NewGame();
        }
        else
        {
            var saveData = SingletonMonoBehaviour<SaveManager>.GetInstance().Load<GameSaveData>();
            playerUnit.data = saveData.user;
            gameManager.userData = saveData.user;
            SingletonMonoBehaviour<IgaworksManager>.ins.ContinueGame();
        }

        bool updated = false;
        foreach(var item in PurchaseItems.list)
        {
            // Only purchases flagged added and not yet recorded are stored. The save is written at
            // most once, and only if any were added.
            if( gameManager.saveData.HasPurchaseId(item.id) || ! item.added ) continue;
            gameManager.saveData.AddPurchaseId( item.id );
            updated = true;
        }
        if( updated ) gameManager.Save();
        playerUnit.data.UpdatePurchaseSummary();

        playerUnit.Refresh();

        if (playerUnit.data.IsLastStage)
        {
            manager.Extream();
        }

        manager.State.ChangeState(new InGameStateProgress());
    }

    public override void Leave() { }
    public override void Update() { }
}
