/*
 * Manages the in-game booster bar. Awake hides the fixed pool of buttons and parks them in a
 * stack. AddBooster applies a Time booster at once; any other booster is stored as a copy on a
 * free button, or merged into the held booster of the same type. Show binds each held booster's
 * button. Clicking one makes it the active booster and hides the others until it ends. Only
 * ChangeAllColors has a counted run, and each ChangeAllColors call uses one charge. Reset returns
 * every button to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewBoosters : MonoView<ViewBoosters>
{
    /// <summary>
    /// Pairs a button with a booster; boostMax starts at the booster's value and grows with merges,
    /// so the counter shows remaining out of total.
    /// </summary>
    [Serializable]
    public class BtnBooster
    {
        public ButtonEx btn;
        public GameSettings.Booster boost;
        public float boostMax;
        public BtnBooster(ButtonEx btn, GameSettings.Booster boost)
        {
            this.btn = btn;
            this.boost = boost;
            this.boostMax = boost.v;
        }
    }

    public GameObject progressGo;
    public Text progressText;
    public Image progressImg;

	[SerializeField]
	private BtnBooster activeBooster;
    public List<ButtonEx> btnsBooster = new List<ButtonEx>();
	/// <summary>
	/// Free buttons: a button is either in this stack or held by one entry of allBoosters.
	/// </summary>
	private Stack<ButtonEx> stackBtns = new Stack<ButtonEx>();

	[SerializeField]
	private List<BtnBooster> allBoosters = new List<BtnBooster>();

	protected override void Awake()
	{
		// Moves every button set in the inspector into the free stack, hidden, and leaves
		// btnsBooster empty.
		while (btnsBooster.Count > 0)
        {
			btnsBooster[0].gameObject.SetActive(false);
            stackBtns.Push(btnsBooster[0]);
            btnsBooster.RemoveAt(0);
        }
		
		base.Awake();
	}

    public void Reset()
    {
		// An active booster's button went back to the stack when it was clicked, so only held
		// entries need returning here.
		while (allBoosters.Count > 0)
		{
            allBoosters[0].btn.gameObject.SetActive(false);
			stackBtns.Push(allBoosters[0].btn);
			allBoosters.RemoveAt(0);
		}
        activeBooster = null;
        progressImg.fillAmount = 0;
        progressGo.SetActive(false);
        Hide();
    }

    public bool AddBooster(GameSettings.Booster booster)
    {
        if (ApplyDirectrlyAfterPurchase(booster)) //booster should be applyed right after purchase
            return true;

        // With no free button and no held booster of its type to stack onto, the booster is not
        // stored and false is returned.
        if (stackBtns.Count == 0 && !allBoosters.Exists(b => b.boost.t == booster.t))
            return false;

        int find = allBoosters.FindIndex(b => b.boost.t == booster.t);
        if (find > -1)
        {
            // Merging raises both the current and the maximum count; e.g. 3 of 3 plus 2 becomes 5
            // of 5.
            allBoosters[find].boost.v += booster.v;
            allBoosters[find].boostMax += booster.v;
        }
        else
        {
            // A copy is stored so that merges and charge use change only this entry, never the
            // booster passed in.
            GameSettings.Booster copyBooster = new GameSettings.Booster()
            {
                c = booster.c,
                ct = booster.ct,
                d = booster.d,
                i = booster.i,
                n = booster.n,
                p = booster.p,
                s = booster.s,
                t = booster.t,
                v = booster.v
            };

            allBoosters.Add(new BtnBooster(
                btn: stackBtns.Pop(),
                boost: copyBooster)
            );
        }

        return true;
    }

    bool ApplyDirectrlyAfterPurchase(GameSettings.Booster booster)
    {
        switch (booster.t)
        {
            // Time boosters are never stored: they add their value to the game time and count as a
            // booster use at once.
            case GameSettings.BoosterType.Time:
                GPApi.SubmitAchievevementUseBooster();// analytics booster
                GamePlay.Instance.AddTime(booster.v);
                return true;

            default:
                return false;
        }
    }

    public override void Show()
    {        
		if(allBoosters.Count == 0)
		{
            if (IsActive)
                Hide();
            return;
		}

		base.Show();        

        progressGo.SetActive(false);

        for(int i = 0; i<allBoosters.Count; i++)
        {
            // A per-iteration local is captured so each listener keeps its own entry instead of
            // the shared loop index.
            BtnBooster captured = allBoosters[i];

			allBoosters[i].btn.gameObject.SetActive(true);
            // Clearing first stops repeated Show calls from stacking duplicate handlers.
            allBoosters[i].btn.onClick.RemoveAllListeners();
            allBoosters[i].btn.onClick.AddListener( () => OnBoosterClick(captured.boost) );
        }
    }

	void OnBoosterClick(GameSettings.Booster booster)
	{        
		// Matches by reference against the stored copy bound in Show.
		BtnBooster boo = allBoosters.Find(b => b.boost == booster);
		
		activeBooster = boo;
		allBoosters.Remove(boo);
		boo.btn.gameObject.SetActive(false);
		stackBtns.Push(boo.btn);

        GPApi.SubmitAchievevementUseBooster();// analytics booster
		OnBoosterStart(boo.boost);
	}

    void OnBoosterStart(GameSettings.Booster boost)
    {
		if (activeBooster == null)
			return;

		// The remaining buttons stay hidden while a booster is active; OnBoosterEnd shows them
		// again.
		allBoosters.ForEach(b => b.btn.gameObject.SetActive(false));

        progressImg.fillAmount = 1;
        switch (boost.t)
        {
            case GameSettings.BoosterType.SkipNext:
                break;

            case GameSettings.BoosterType.RewardX2:
                break;

            case GameSettings.BoosterType.Joker:
                break;

            case GameSettings.BoosterType.SkipColor:
                break;

            case GameSettings.BoosterType.Time:
                break;

            case GameSettings.BoosterType.ChangeAllColors:
                // Only ChangeAllColors shows the counter; the other types leave the progress
                // object hidden as Show left it.
                progressText.text = string.Format("{0:F0}/{1:F0}", activeBooster.boost.v, activeBooster.boostMax);
                progressGo.SetActive(true);
                break;
        }
    }

    //first color in queue will be changed
    //-1 means dont skip
    public int ChangeAllColors()
    {
        // Returns -1 when no ChangeAllColors run is active.
        if (activeBooster == null || activeBooster.boostMax <= 0 || activeBooster.boost.t != GameSettings.BoosterType.ChangeAllColors)
            return -1;

        // Post-decrement returns the count before this use; e.g. 3 of 3 returns 3 and shows 2/3
        // with a fill of 2/3, about 0.67.
        int val = activeBooster.boost.v--;
        progressText.text = string.Format("{0:F0}/{1:F0}", activeBooster.boost.v, activeBooster.boostMax);
        progressImg.fillAmount = activeBooster.boost.v / activeBooster.boostMax;
        // When the charges run out, the counter hides and the run ends, which shows the other held
        // buttons or hides the view.
        if (activeBooster.boost.v <= 0)
        {
            progressGo.SetActive(false);
            OnBoosterEnd();
        }
        return val;
    }

	void OnBoosterEnd()
	{        
		activeBooster = null;		
		
		if (allBoosters.Count > 0)
            allBoosters.ForEach(b => b.btn.gameObject.SetActive(true));
		else
			Hide();
	}
}
