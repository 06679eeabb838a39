/*
 * Drives the alchemy screen. Init lists the player's materials as AlchemyItem tiles. Each of the
 * two AlchemySelectItem slots opens the picker (SelectStart), takes a tile (SelectItem) and
 * confirms it (SelectEnd), which turns the slots' combined points into a recipe group through
 * Alchemys.CreateGroup. Exec checks canExec, offers a reward ad once when coins are short, then
 * starts alchemy with user.TryAlchemy and returns to the progress state. Update picks visible
 * panels from stat and the user's alchemy progress each frame. ShowResult, EquipResult, TryScrap
 * and FinishResult walk through handling the finished item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using App.Model.User;
using App.Model.Master;

public class AlchemyManager : EventManagerBase<AlchemyManager> {

    [SerializeField]
    GameObject Content;

    [SerializeField]
    Text Message;

    [SerializeField]
    Text Coin;

    [SerializeField]
    Text Time;

    [SerializeField]
    GameObject Main;

    [SerializeField]
    GameObject Select;

    [SerializeField]
    AlchemySelectItem Item1;

    [SerializeField]
    AlchemySelectItem Item2;

    /// <summary>
    /// The slot being filled while the picker is open. SelectStart sets it, and SelectItem and
    /// SelectEnd act on it.
    /// </summary>
    public AlchemySelectItem selector = null;

    [SerializeField]
    Image DoButton;

    /// <summary>
    /// Recipe group computed by SelectEnd once both slots hold a tile. Init clears it.
    /// </summary>
    public AlchemyGroup resultGroup;

    [SerializeField]
    GameObject DoingArea;

    [SerializeField]
    Text DoingRemainTime;

    [SerializeField]
    GameObject DoneArea;

    [SerializeField]
    GameObject ResultArea;

    [SerializeField]
    Image ResultItem;

    [SerializeField]
    Text ResultItemName;

    [SerializeField]
    Text ResultAtk;

    [SerializeField]
    Text ResultDef;

    [SerializeField]
    Text ResultScrapCoin;

    [SerializeField]
    Image ResultScrapButton;

    [SerializeField]
    GameObject ScrapResultArea;

    [SerializeField]
    GameObject ScrapContent;

    /// <summary>
    /// Selects which panels Update shows.
    /// </summary>
    public STATE stat;

    /// <summary>
    /// Tiles built by Init. ExclusiveSelect walks this list to clear the counts of unchosen tiles.
    /// </summary>
    public List<AlchemyItem> items = new List<AlchemyItem> ();

    /// <summary>
    /// Limits the coin-shortage ad offer in Exec to once per Init.
    /// </summary>
    public bool lookedAd = false;

    /// <summary>
    /// All four conditions must hold: both slots filled, a group with param, at least one list
    /// entry, and enough coins. For example, coin 8 against param.coin 10 returns false.
    /// </summary>
    public bool canExec {
        get {
            if (Item1.selectedItem == null || Item2.selectedItem == null) {
                return false;
            }

            if (resultGroup.param == null || resultGroup.list.Count == 0 || user.coin < resultGroup.param.coin) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Runs every frame. In SELECT, the doing panel shows while alchemy runs and the done panel
    /// once it has ended. RESULT and SCRAP also keep input disabled on every frame.
    /// </summary>
    public void Update ()
    {
        // Without a user there is nothing to show yet, so no panel changes.
        if (user == null) {
            return;
        }

        switch (stat) {
        case STATE.SELECT:
            DoingArea.SetActive(user.IsDoingAlchemy && !user.IsEndAlchemy);
            DoneArea.SetActive(user.IsDoingAlchemy && user.IsEndAlchemy);
            ResultArea.SetActive (false);
            ScrapResultArea.SetActive (false);

            if (user.IsDoingAlchemy && !user.IsEndAlchemy) {
                DoingRemainTime.text = user.AlchemyRemainTime;
            }
            break;

        case STATE.RESULT:
            inGameManager.InputEnable = false;
            DoingArea.SetActive(false);
            DoneArea.SetActive(false);
            ResultArea.SetActive (true);
            ScrapResultArea.SetActive (false);
            break;

        case STATE.SCRAP:
            inGameManager.InputEnable = false;
            DoingArea.SetActive(false);
            DoneArea.SetActive(false);
            ResultArea.SetActive (false);
            ScrapResultArea.SetActive (true);
            break;
        }
    }

    public void Init ()
    {
        stat = STATE.SELECT;

        selector = null;

        resultGroup = null;

        lookedAd = false;

        Main.SetActive (true);
        Select.SetActive (false);
        Item1.Reset ();
        Item2.Reset ();

        // A grey Do button marks execution as unavailable. SelectEnd turns it white only when a
        // recipe matches.
        DoButton.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);

        Message.text = "アイコンをタップで素材選択";
        Coin.text = "銀貨： - 枚";
        Time.text = "時間： - 秒";

        // The list is replaced and old tiles are destroyed, so calling Init again does not
        // duplicate entries.
        items = new List<AlchemyItem>();

        foreach (var child in Content.transform) {
            Destroy (((Transform)child).gameObject);
        }

        var materials = user.materials;
        var resource = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource("InGame/Alchemy/AlchemyItem");

        // One tile per material entry, each starting with num 0.
        foreach (var item in materials.list) {
            var obj = Content.InstanciateWithInit<AlchemyItem> (resource);
            obj.Init (item);
            items.Add (obj);
        }
    }

    /// <summary>
    /// Swaps the main panel for the picker and remembers which slot is being filled.
    /// </summary>
    public void SelectStart (AlchemySelectItem selector)
    {
        audio.SE (SEType.Click, true, 0.1f);
        this.selector = selector;
        Main.SetActive (false);
        Select.SetActive (true);
    }

    /// <summary>
    /// Loads the tile into the active slot. ExclusiveSelect then resets every tile held by neither
    /// slot, so picking another material clears counts added earlier.
    /// </summary>
    public void SelectItem (AlchemyItem item)
    {
        audio.SE (SEType.Click, true, 0.1f);
        selector.Init (item);
        ExclusiveSelect ();
    }

    public void SelectEnd ()
    {
        // Fix locks the chosen tile, so later clicks in the picker cannot change its count.
        if (selector.selectedItem != null) {
            selector.selectedItem.Fix ();
        }

        audio.SE (SEType.Click, true, 0.1f);

        ExclusiveSelect ();

        // The recipe key is the sum of both selectPoints, rounded half away from zero, with a
        // minimum of 1. For example, 1.5 + 1.0 = 2.5 gives 3, and 0.2 + 0.1 = 0.3 rounds to 0 and
        // is raised to 1.
        if (Item1.selectedItem != null && Item2.selectedItem != null) {
            Debug.Log (Item1.selectPoint);
            Debug.Log (Item2.selectPoint);
            Debug.Log ((int)Mathf.Max ((float)System.Math.Round(Item1.selectPoint + Item2.selectPoint, System.MidpointRounding.AwayFromZero), 1));
            resultGroup = Alchemys.CreateGroup ((int)Mathf.Max((float)System.Math.Round(Item1.selectPoint + Item2.selectPoint, System.MidpointRounding.AwayFromZero), 1));
            // A group without param or entries means the combination has no recipe, so the button
            // stays grey.
            if (resultGroup.param != null && resultGroup.list.Count > 0) {
                Message.text = resultGroup.param.comment;
                Coin.text = string.Format ("銀貨： {0}枚", resultGroup.param.coin);
                Time.text = string.Format ("時間： {0}秒", resultGroup.param.time);
                DoButton.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
            } else {
                Message.text = "この組み合わせは設定されていない・・・";
                DoButton.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
            }
        } else {
            // Reached while only one slot is filled. The button stays grey.
            Message.text = "錬金は2種類の素材が必要だ・・・";
            DoButton.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
        }

        Main.SetActive (true);
        Select.SetActive (false);
    }

    /// <summary>
    /// Clears the count and lock of every tile except the ones held by Item1 or Item2.
    /// </summary>
    protected void ExclusiveSelect ()
    {
        foreach (var item in items) {
            if (Item1.selectedItem == item || Item2.selectedItem == item) {
                continue;
            }

            item.Reset ();
        }
    }

    public void Exec ()
    {
        if (!canExec) {
            // Only a coin shortage gets special handling. Any other reason canExec fails returns
            // silently.
            if (resultGroup != null && resultGroup.param != null && user.coin < resultGroup.param.coin) {
                // The first shortage opens the ad dialog, and Yes plays the reward ad and sets
                // lookedAd. Later shortages only show the red warning. Input comes back when the
                // dialog closes.
                if (!lookedAd) {
                    inGameManager.InputEnable = false;

                    var desc = new DialogDescription (){
                        text = "銀貨が足りないようだ。\n\n悪魔の囁きが聞こえる。\n動画視聴をオススメのようだ。\n\n見ても錬成出来る保証は無いが\n見てみようか？\n\n※銀貨10枚〜15枚ランダム入手\nイベント中一回のみ",
                        onComplete = (result) => {
                            if(result == DialogResult.Yes) {
                                ad.PlayReward(AdType.AlchemyCoin);
                                lookedAd = true;
                            }
                            else {
                                Message.text = "<color=red>銀貨が足りないようだ</color>";
                            }
                            SingletonMonoBehaviour<AdDialogManager>.ins.Close();
                            inGameManager.InputEnable = true;
                        }
                    };
                    SingletonMonoBehaviour<AdDialogManager>.ins.Open(desc);
                }
                else {
                    Message.text = "<color=red>銀貨が足りないようだ</color>";
                }
            }
            return;
        }

        // If TryAlchemy refuses, nothing is played or refreshed and the screen stays as it is.
        if (!user.TryAlchemy (resultGroup, Item1, Item2)) {
            return;
        }

        audio.SE (SEType.Click, true, 0.1f);
        unit.Refresh ();

        // Once alchemy starts, control leaves for the progress state. Update's doing panel
        // reflects the run from then on.
        inGameManager.State.ChangeState (new InGameStateProgress ());
    }

    public void ShowResult ()
    {
        // Acts only when alchemy was started and has ended.
        if (!user.IsDoingAlchemy || !user.IsEndAlchemy) {
            return;
        }

        audio.SE (SEType.Click, true, 0.1f);
        stat = STATE.RESULT;

        var item = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource<Sprite>(user.AlchemyItem.resourcePath);

        ResultItem.sprite = Instantiate (item);
        ResultItemName.text = user.AlchemyItem.name;

        // Preview of the stat change. For a weapon, atk shows current → baseAtk + point, so
        // baseAtk 10 with point 5 shows "→15", and def stays as is. Armor does the same with def.
        if (user.AlchemyItem.isWeapon) {
            ResultAtk.text = string.Format ("{0}→{1}", user.atk, (user.baseAtk + user.AlchemyItem.point));
            ResultDef.text = string.Format ("{0}", user.def);
        } else {
            ResultAtk.text = string.Format ("{0}", user.atk);
            ResultDef.text = string.Format ("{0}→{1}", user.def, (user.baseDef + user.AlchemyItem.point));
        }

        // Cost that TryScrap will charge to break the item down.
        ResultScrapCoin.text = string.Format ("銀貨： {0}枚", user.Alchemy.scrap_cost);
    }

    /// <summary>
    /// Opens an equip dialog comparing the result with the item currently in the matching slot.
    /// </summary>
    public void EquipResult ()
    {
        audio.SE (SEType.Click, true, 0.1f);

        Item before;
        if (user.AlchemyItem.isWeapon) {
            before = user.Weapon;
        } else {
            before = user.Armor;
        }

        var desc = new EquipDialogDescription () {
            user = user,
            before = before,
            after = user.AlchemyItem,
            type = user.AlchemyItem.type,
            from = EquipDialogFrom.ALCHEMY,
            onComplete = (result) => {
                // Yes equips the result and ends the alchemy through FinishResult(false), which
                // skips a second click sound. Either answer closes the dialog and re-enables
                // input.
                if(result == DialogResult.Yes) {
                    user.ChangeEquip(user.AlchemyItem);
                    FinishResult(false);
                    unit.Refresh();
                }
                SingletonMonoBehaviour<EquipDialogManager>.GetInstance().Close();
                inGameManager.InputEnable = true;
            }
        };

        SingletonMonoBehaviour<EquipDialogManager>.GetInstance().Open(desc);
    }

    public void TryScrap ()
    {
        audio.SE (SEType.Click, true, 0.1f);

        var result = user.TryAlchemyScrap ();
        // Without enough coins a message is shown and the screen stays in RESULT.
        if (!result.result) {
            message.AddMessage ("解体するための銀貨が足りない", 1.0f);
            return;
        }

        unit.Refresh ();

        // Rebuilds the scrap list from scratch. Each tile is a scrap tile showing the quantity
        // num_detail gives for that material id.
        foreach (var child in ScrapContent.transform) {
            Destroy (((Transform)child).gameObject);
        }

        var resource = SingletonMonoBehaviour<ResourceManager>.GetInstance().LoadResource("InGame/Alchemy/AlchemyItem");

        foreach (var item in result.list) {
            Debug.Log (item);
            var obj = ScrapContent.InstanciateWithInit<AlchemyItem> (resource);
            obj.Init (item, result.num_detail[item.id], true);
        }

        // Switching to SCRAP makes Update show the scrap result panel.
        stat = STATE.SCRAP;
    }

    /// <summary>
    /// Ends the alchemy on the user and returns to SELECT with input on. The se flag lets
    /// EquipResult skip the click sound.
    /// </summary>
    public void FinishResult (bool se = true)
    {
        if (se) {
            audio.SE (SEType.Click, true, 0.1f);
        }

        user.FinishAlchemy ();
        stat = STATE.SELECT;
        inGameManager.InputEnable = true;
    }

    /// <summary>
    /// Offers a reward ad of type Alchemy. Input is re-enabled when the dialog closes, whatever the
    /// answer.
    /// </summary>
    public void Shorting ()
    {
        var desc = new DialogDescription () { text = "今動画視聴すると\n一時間錬成時間が短縮するらしい。\n時は金なりとも言うが。。。\n見てみようか？", onComplete = (result) => {
                if(result == DialogResult.Yes) {
                    ad.PlayReward(AdType.Alchemy);
                }

                SingletonMonoBehaviour<AdDialogManager>.GetInstance().Close();
                inGameManager.InputEnable = true;
            }};

        SingletonMonoBehaviour<AdDialogManager>.GetInstance().Open(desc);
    }

    /// <summary>
    /// SELECT shows the doing and done panels, RESULT the result panel, and SCRAP the scrap list.
    /// </summary>
    public enum STATE {
        SELECT,
        RESULT,
        SCRAP
    };
}
