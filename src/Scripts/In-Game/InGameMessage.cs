/*
 * Plays queued text messages one at a time in an endless coroutine started in Awake, and hides the
 * box when the queue is empty. The boost counter, raised by rejected clicks up to 10, cuts short
 * one message wait per unit; otherwise it drains by one per idle frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class InGameMessage : MonoBehaviour
{
    [SerializeField]
    private RectTransform root;

    [SerializeField]
    private Text text;

    private int boost = 0;

    public bool isBoost { get { return boost > 0; } }

    public class Message
    {
        public string text = string.Empty;
        public float wait = 1f;
    }

    private Queue<Message> messages = new Queue<Message>();

    private void Awake()
    {
        StartCoroutine(Process());
    }

    public void Boost()
    {
        if (boost < 10)
        {
            boost++;
        }
    }

    private IEnumerator Process()
    {
        while (true)
        {
            if (messages.Count <= 0)
            {
                root.gameObject.SetActive(false);
                if (boost > 0)
                {
                    boost--;
                }
                yield return null;
                continue;
            }
            root.gameObject.SetActive(true);

            // The message stays in the queue while it is shown, so Wait keeps waiting until the
            // shown message's time has elapsed too.
            Message message = messages.Peek();
            text.text = message.text;
            yield return MessageWait(message.wait);
            messages.Dequeue();
        }
    }

    public IEnumerator MessageWait(float wait)
    {
        if(0f < wait){
            float beginTime = Time.time;
            while (true)
            {
                var elapsedTime = Time.time - beginTime;
                if (wait <= elapsedTime)
                {
                    yield break;
                }

                // Each unit of boost ends one wait early, at its first check and before any frame
                // passes. Example: with boost 2 and three queued messages, the first two end at
                // once and the third waits its full time.
                if (boost > 0)
                {
                    boost--;
                    yield break;
                }

                yield return null;
            }
        }
    }

    public IEnumerator Wait()
    {
        while (0 < messages.Count)
        {
            yield return null;
        }
    }

    public void AddMessage(
        string text,
        float wait = 1f
    )
    {
        var m = new Message()
        {
            text = text,
            wait = wait
        };
        AddMessage(m);
    }
    public void AddMessage(Message message)
    {
        messages.Enqueue(message);
    }
}
