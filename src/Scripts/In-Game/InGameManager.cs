/*
 * Runs the in-game scene. It holds the scene's UI and unit references for the states, owns the
 * state machine that it ticks every frame, and plays the scripted sequences that states start as
 * coroutines. Awake pauses audio, starts the stage-title intro and enters the init state.
 * StageStart, then TitleClick and StageTitleEnd, show and dismiss the stage title; Encount spawns
 * an enemy and hands control to the player turn; ScenarioStart plays a boss-stage scenario before
 * advancing the stage. InputEnable is shared by the states and the menu to hold back clicks while
 * sequences run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;
using App.Model.Master;
using App.Model.User;

public class InGameManager : SingletonMonoBehaviour<InGameManager>
{
    [SerializeField]
    private bool forceNewGame = false;

    [SerializeField]
    private Animator bgAnimator;

    [SerializeField]
    private RectTransform playerParent;

    [SerializeField]
    private RectTransform enemyParent;

    [SerializeField]
    private PlayerUnit playerUnit;

    [SerializeField]
    private InGameMenu menu;

    [SerializeField]
    private InGameMessage message;

    [SerializeField]
    private Camera camera;

    [SerializeField]
    private RectTransform stageTitle;

    [SerializeField]
    private Image bossMask;

    [SerializeField]
    private Image stageBg;

    [SerializeField]
    private ScreenOverlay overlay;

    [SerializeField]
    private ScenarioManager scenario;

    public Animator BgAnimator { get { return bgAnimator; } }

    public RectTransform PlayerParent { get { return playerParent; } }

    public RectTransform EnemyParent { get { return enemyParent; } }

    public PlayerUnit PlayerUnit { get { return playerUnit; } }

    /// <summary>
    /// Reads the user model from the player unit, so it is only valid after the init state has
    /// assigned playerUnit.data.
    /// </summary>
    public User user { get { return playerUnit.data; } }

    private EnemyUnit enemyUnit;

    public InGameMenu Menu { get { return menu; } }

    public InGameMessage Message { get { return message; } }

    public new Camera Camera { get { return camera; } }

    public RectTransform StageTitle { get { return stageTitle; } }

    public Text TitleText { get { return StageTitle == null ? null : StageTitle.Find("Text").GetComponent<Text>(); } }

    public Image TitleImage { get { return StageTitle == null ? null : StageTitle.Find("Image").GetComponent<Image>(); } }

    public GameObject TitleMask { get { return StageTitle == null ? null : StageTitle.Find("Mask").gameObject; } }

    public Image BossMask { get { return bossMask; } }

    public Image StageBg { get { return stageBg; } }

    public ScreenOverlay Overlay { get { return overlay; } }

    public ScenarioManager Scenario { get { return scenario; } }

    public EnemyUnit EnemyUnit { get { return enemyUnit; } }

    private bool inputEnable = false;
    private double maxInputDisableTime = 0.0f;
    /// <summary>
    /// Disabling input is a timed lock. The setter stamps a deadline 15 seconds of audio DSP time
    /// ahead, and once that passes the getter reports true even though the field is still false.
    /// Example: set false at dspTime 100, and it reads false until 115, then true. Setting true
    /// clears the lock at once.
    /// </summary>
    public bool InputEnable
    {
        get
        {
            if (!inputEnable && maxInputDisableTime < AudioSettings.dspTime)
            {
                return true;
            }
            return inputEnable;
        }
        set
        {
            inputEnable = value;
            if (!value)
            {
                maxInputDisableTime = AudioSettings.dspTime + 15d;
            }
        }
    }

    public AudioManager audio { get { return SingletonMonoBehaviour<AudioManager>.GetInstance(); } }

    private StatePattern<InGameState> state = new StatePattern<InGameState>();

    public StatePattern<InGameState> State { get { return state; } }

    /// <summary>
    /// StartCoroutine runs StageStart up to its first yield before the init state is entered, so
    /// the new-game check there reads GameManager, not the loaded user.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        audio.Pause();
        audio.RandStop();
        StartCoroutine(StageStart());
        state.ChangeState(new InGameStateInit());
    }

    private void Update()
    {
        state.Update();
    }

    public IEnumerator StageStart(bool force = false)
    {
        GameObject transitionObj = SingletonMonoBehaviour<TransitionManager>.GetInstance().gameObject;
        transitionObj.GetComponent<TransitionManager>().FadeOut(0.1f);

        StageTitle.gameObject.SetActive(true);
        StageBg.color = new Color(1f, 1f, 1f, 1f);
        var isNewGame = SingletonMonoBehaviour<GameManager>.GetInstance().IsNewGame;
        if(!isNewGame && !force)
        {
            audio.Change(MusicType.Field, true, 0.5f);
            audio.RandStart();
            StageTitle.gameObject.SetActive(false);

            yield return transitionObj.GetComponent<TransitionManager>().FadeIn(0.5f);
            yield break;
        }

        audio.SE(SEType.StageIn);
        // This yield lets Awake finish entering the init state. The loop then waits for the state
        // machine to leave it, because the title text and boss image read the user that the init
        // state loads.
        yield return null;

        while (State.CurrentState.ToString() == "InGameStateInit")
        {
            yield return null;
        }

        TitleMask.SetActive(false);
        TitleText.text = string.Format("Stage{0}\n\n{1}", user.stage_id, user.MasterStage.name);
        var ps = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource<Sprite>(user.MasterStage.bossResource);
        TitleImage.sprite = Instantiate<Sprite>(ps);

        yield return transitionObj.GetComponent<TransitionManager>().FadeIn(0.5f);
    }

    public void TitleClick()
    {
        StartCoroutine(StageTitleEnd());
    }

    public IEnumerator StageTitleEnd()
    {
        GameObject transitionObj = SingletonMonoBehaviour<TransitionManager>.GetInstance().gameObject;
        yield return transitionObj.GetComponent<TransitionManager>().FadeOut(0.5f);

        TitleMask.SetActive(true);
        StageTitle.gameObject.SetActive(false);
        StartCoroutine(audio.SEFade(SEType.None));
        audio.Change(MusicType.Field, true, 0.5f);
        audio.RandStart();

        yield return transitionObj.GetComponent<TransitionManager>().FadeIn(0.5f);
    }

    public IEnumerator ShakeCamera(float time = 0.3f)
    {
        Camera.DOShakePosition(time, 0.5f, 40, 10, true);
        yield return new WaitForSeconds(time);
    }

    public void Extream()
    {
        Overlay.enabled = true;
    }

    /// <summary>
    /// Spawns the next enemy with input off. When the boss appears, it switches to boss music,
    /// flashes the boss mask with five yoyo loops inside the one-second wait, fades the mask out
    /// and tints the background red; otherwise it draws a random enemy from the stage. The entrance
    /// is cut to 0.1s while messages are boosted; then input returns and the player turn begins.
    /// </summary>
    public IEnumerator Encount()
    {
        InputEnable = false;
        var user = playerUnit.data;
        StageEnemy enemy;
        if (user.IsAppearBoss)
        {
            audio.SE(SEType.None);
            audio.Change(MusicType.Boss, true, 0.5f);
            BossMask.gameObject.SetActive(true);
            BossMask.DOFade(0.5f, 0.2f).SetEase(Ease.InElastic).SetLoops(5, LoopType.Yoyo);
            yield return new WaitForSeconds(1.0f);
            BossMask.DOFade(0, 0.1f);
            yield return new WaitForSeconds(0.1f);
            StageBg.color = new Color(0.8f, 0.1f, 0.1f, 1f);
            enemy = user.MasterStage.boss;
        }
        else
        {
            audio.SE(SEType.BattleIn);
            enemy = user.MasterStage.LotEnemy();
        }

        enemyUnit = global::EnemyUnit.Create(enemy);
        yield return enemyUnit.In(Message.isBoost ? 0.1f : 0.5f);

        InputEnable = true;
        State.ChangeState(new InGameStatePlayerTurn());
    }

    /// <summary>
    /// Acts only when the boss is due. After the scenario for the current stage finishes, it
    /// advances the stage, turns on the overlay effect if that is the last stage, returns to
    /// progress and replays the title card with force, so the card shows regardless of the new-game
    /// flag.
    /// </summary>
    public void ScenarioStart()
    {
        if (!user.IsAppearBoss) return;

        audio.RandStop();
        StartCoroutine(Scenario.Play(user.stage_id, () => {
            user.NextStage();
            PlayerUnit.Refresh();

            if (user.IsLastStage)
            {
                Extream();
            }
            State.ChangeState(new InGameStateProgress());
            StartCoroutine(StageStart(true));
        }));
    }
}
