/*
 * The save prompt. Enter shows the save menu. Yes calls user.TrySave, refreshes the unit on
 * success, queues the result message and returns to progress. No returns to progress without
 * saving.
 */
using UnityEngine;

public class InGameStateSave : InGameState {

    public InGameStateSave ()
    {

    }

    public override void Enter ()
    {
        manager.Menu.ChangeType (InGameMenu.Type.Save);
        manager.InputEnable = true;
    }

    public override void Leave ()
    {

    }

    public override void Update ()
    {

    }

    public override void OnClick (RectTransform transform)
    {
        switch (transform.name)
        {
        case "SaveYesButton":
            manager.InputEnable = false;

            var result = user.TrySave ();
            if(result.result) {
                playerUnit.Refresh();
            }

            message.AddMessage(result.message, 1.0f);
            // The wait runs as its own coroutine, so the state change below happens at once
            // without waiting for it.
            manager.StartCoroutine (message.Wait ());
            manager.State.ChangeState(new InGameStateProgress());
            break;

        case "SaveNoButton":
            manager.InputEnable = false;

            manager.State.ChangeState (new InGameStateProgress ());
            break;
        }
    }
}
