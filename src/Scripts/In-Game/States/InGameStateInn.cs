/*
 * The inn prompt: Yes tries to rest and No declines; both disable input and return to progress.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Master;
using App.Model.User;

public class InGameStateInn : InGameState
{
    public InGameStateInn() { }

    public override void Enter()
    {
        manager.Menu.ChangeType(InGameMenu.Type.Inn);
        manager.InputEnable = true;
    }
    public override void Leave() { }
    public override void Update() { }

    public override void OnClick(RectTransform transform)
    {   
        switch (transform.name)
        {
            case "InnYesButton":
                // TryInn reports success and a message. The display refreshes only on success, but
                // the message is queued either way. Its Wait runs as a separate coroutine, so the
                // state moves to progress without waiting for the message.
                var result = user.TryInn();
                if (result.result)
                {
                    playerUnit.Refresh();
                }

                var msg = manager.Message;
                msg.AddMessage(result.message);
                manager.StartCoroutine(msg.Wait());

                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateProgress());
                break;
            
            case "InnNoButton":
                manager.InputEnable = false;
                manager.State.ChangeState(new InGameStateProgress());
                break;
        }
    }
}
