/*
 * Runs one level of a colour-cycling board. LoadLevel wraps the level number, builds the grid,
 * clears the state flags and shows the cells. Grid events then drive play: clicks advance cell
 * colours, and a completed board pays coins or diamonds and raises score and level events once the
 * top-panel animation finishes. Update counts the level timer down while m_FieldClicked and
 * m_FieldAppeared are set and play is not paused. Tutorial mode stops the timer, disables cell
 * input and plays scripted finger taps once the grid animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GamePlay : MonoBehaviour
{

    public static GamePlay Instance
    {
        get
        {
            return instance;
        }
        private set

        {
            instance = value;
        }
    }
    private static GamePlay instance = null;

    [SerializeField] private Image imgProgressBack;
    [SerializeField] private Image imgProgress;
    [SerializeField] private GameGrid gameGrid;
    [SerializeField] private ViewBoosters viewBoosters;
    [SerializeField] private Image tutorialFinger;

    /// <summary>
    /// Used directly as an index into GameSettings.levels or levelsForTutorials.
    /// </summary>
    private int m_LevelNum;
    public int LevelNum
    {
        get
        {
            return m_LevelNum;
        }
    }
    /// <summary>
    /// Remaining seconds. Only ResetStats and AddTime set it, so a LoadLevel call without
    /// resetStats keeps the time left over from the previous level.
    /// </summary>
    private float m_Time;
    public float time
    {
        get
        {
            return m_Time;
        }
    }

    /// <summary>
    /// Both flags must be true for the timer to run. LoadLevel clears them, and either the
    /// ShowCells callback or the first click sets them.
    /// </summary>
    private bool m_FieldAppeared;
    private bool m_FieldClicked;
    private bool m_paused;
    /// <summary>
    /// Once set, clicks are ignored until the next LoadLevel clears it.
    /// </summary>
    private bool m_finished;
    public bool Paused
    {
        get
        {
            return m_paused;
        }
    }

    private bool m_tutorial;
    /// <summary>
    /// Stays -1 until ResetStats records the level at which the session started.
    /// </summary>
    private int sessionStartLevel = -1;

    public bool IsTutorial
    {
        get
        {
            return m_tutorial;
        }
        set
        {
            m_tutorial = value;
        }
    }

    /// <summary>
    /// List&lt;T&gt;.FindAll returns a new list, so callers can change it without touching the
    /// grid's own list.
    /// </summary>
    public List<GameCell> BoardCells(System.Predicate<GameCell> match)
    {
        return gameGrid.ActiveCells.FindAll(match);

    }

    void Awake()
    {
        instance = this;
        imgProgressBack.gameObject.SetActive(false);
        tutorialFinger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each handler added here is removed in OnDisable. The two lists must stay in step, or a
    /// handler could stay attached or be attached twice.
    /// </summary>
    void OnEnable()
    {
        gameGrid.OnBoardCompleted += OnLevelCompleted;
        gameGrid.OnBoardCompletedCombo += OnLevelCompletedCombo;
        gameGrid.OnBoardCompletedDiamonds += OnLevelCompletedDiamonds;
        gameGrid.OnBoardCompletedDiamondsCombo += OnLevelCompletedDiamondsCombo;
        gameGrid.OnGameCellClick += OnGameCellClick;
        gameGrid.OnGridAnimationBegin += OnGridAnimationBegin;
        gameGrid.OnGridAnimationEnd += OnGridAnimationEnd;
        gameGrid.OnGridAnimationUpdate += OnGridAnimationUpdate;
    }

    void OnDisable()
    {
        gameGrid.OnBoardCompleted -= OnLevelCompleted;
        gameGrid.OnBoardCompletedCombo -= OnLevelCompletedCombo;
        gameGrid.OnBoardCompletedDiamonds -= OnLevelCompletedDiamonds;
        gameGrid.OnBoardCompletedDiamondsCombo -= OnLevelCompletedDiamondsCombo;
        gameGrid.OnGameCellClick -= OnGameCellClick;
        gameGrid.OnGridAnimationBegin -= OnGridAnimationBegin;
        gameGrid.OnGridAnimationEnd -= OnGridAnimationEnd;
        gameGrid.OnGridAnimationUpdate -= OnGridAnimationUpdate;
    }

    void OnGridAnimationBegin()
    {
        // The grid reports its animation progress through OnGridAnimationUpdate, and that value
        // becomes the Image fill amount.
        imgProgress.fillAmount = 0;
        imgProgressBack.gameObject.SetActive(true);
    }

    void OnGridAnimationEnd()
    {
        imgProgressBack.gameObject.SetActive(false);
        // The tutorial starts only after the grid has finished animating, so the finger moves to
        // the cells' final positions.
        if (m_tutorial)
            BeginTutorial(m_LevelNum);
    }

    void OnGridAnimationUpdate(float value)
    {
        imgProgress.fillAmount = value;
    }

    /// <summary>
    /// This is the only completion path that disables cell input, adds to the CollectedCoins and
    /// CollectedDiamonds counters and submits the crystal result. The reward is the r value of the
    /// colour of the cell that completed the board.
    /// </summary>
    void OnLevelCompleted(GameCell cell)
    {
        gameGrid.CellSetInteractable(false);
        gameGrid.ActiveCells.ForEach(c => c.Activate());
        m_finished = true;
        m_FieldClicked = false;

        int cellReward = GameSettings.Instance.colors[cell.ColorId].r;
        int r = cellReward;
        switch (GameSettings.Instance.colors[cell.ColorId].ct)
        {
            case GameSettings.CurrencyType.Coin:
                Vars.CoinsTotal.Value += r;
                Vars.CollectedCoins.Value += r;
                break;
            case GameSettings.CurrencyType.Diamond:
                Vars.DiamondsTotal.Value += r;
                Vars.DiamondsTotalCollected.Value += r;
                Vars.CollectedDiamonds.Value += r;
                GPApi.SubmitCollectCrystal();
                break;
        }

        MonoView<ViewTopPanel>.Instance.AnimateAddScore(cell, GameSettings.Instance.colors[cell.ColorId].ct, cellReward, r, () =>
        {
            CheckCompleteSessionAchievement();
            GPApi.SubmitAchievevementCompleteLevel();
            GameEvent.OnScoreUpdate.Invoke(Vars.CoinsTotal.Value);
            GameEvent.OnDiamondsUpdate.Invoke(Vars.DiamondsTotal.Value);
            GameEvent.OnLevelCompete.Invoke(m_LevelNum, m_Time, Vars.CoinsTotal.Value);
            GPApi.SubmitLeadersLevel();
        });

    }

    void OnLevelCompletedCombo(GameCell cell)
    {
        m_finished = true;
        m_FieldClicked = false;

        int cellReward = GameSettings.Instance.colors[cell.ColorId].r;
        // The per-cell reward is multiplied by the number of active cells in that colour. For
        // example, r = 2 with 9 matching cells pays 18.
        int r = cellReward * gameGrid.ActiveCells.FindAll(c => c.ColorId == cell.ColorId).Count;
        switch (GameSettings.Instance.colors[cell.ColorId].ct)
        {
            case GameSettings.CurrencyType.Coin:
                Vars.CoinsTotal.Value += r;
                break;
            case GameSettings.CurrencyType.Diamond:
                Vars.DiamondsTotal.Value += r;
                Vars.DiamondsTotalCollected.Value += r;
                break;
        }

        MonoView<ViewTopPanel>.Instance.AnimateAddScore(cell, GameSettings.Instance.colors[cell.ColorId].ct, cellReward, r, () =>
        {
            GameEvent.OnScoreUpdate.Invoke(Vars.CoinsTotal.Value);
            GameEvent.OnDiamondsUpdate.Invoke(Vars.DiamondsTotal.Value);
            GameEvent.OnLevelCompete.Invoke(m_LevelNum, m_Time, Vars.CoinsTotal.Value);
        });
    }

    /// <summary>
    /// Pays the single-cell reward without changing cell interactivity. Because the diamond-combo
    /// event also routes here, that event gets no multiplier.
    /// </summary>
    void OnLevelCompletedDiamonds(GameCell cell)
    {
        m_finished = true;
        m_FieldClicked = false;

        int cellReward = GameSettings.Instance.colors[cell.ColorId].r;
        int r = cellReward;
        switch (GameSettings.Instance.colors[cell.ColorId].ct)
        {
            case GameSettings.CurrencyType.Coin:
                Vars.CoinsTotal.Value += r;
                break;
            case GameSettings.CurrencyType.Diamond:
                Vars.DiamondsTotal.Value += r;
                Vars.DiamondsTotalCollected.Value += r;
                break;
        }

        MonoView<ViewTopPanel>.Instance.AnimateAddScore(cell, GameSettings.Instance.colors[cell.ColorId].ct, cellReward, r, () =>
        {
            GameEvent.OnScoreUpdate.Invoke(Vars.CoinsTotal.Value);
            GameEvent.OnDiamondsUpdate.Invoke(Vars.DiamondsTotal.Value);
            GameEvent.OnLevelCompete.Invoke(m_LevelNum, m_Time, Vars.CoinsTotal.Value);
        });
    }

    void OnLevelCompletedDiamondsCombo(GameCell cell)
    {
        OnLevelCompletedDiamonds(cell);
    }

    public void CellSetInteractable(bool interactable)
    {
        gameGrid.CellSetInteractable(interactable);
    }

    void OnGameCellClick(GameCell cell)
    {
        // Clicks during a pause or after completion are dropped before they can change any colour.
        if (m_paused || m_finished)
            return;

        // A click that arrives before the ShowCells callback skips the appear animation.
        // OnLevelStart is raised only here, so it fires only when a click interrupts the
        // appearance.
        if (!m_FieldClicked || !m_FieldAppeared)
        {
            gameGrid.ShowCellsSkipAnimation();
            m_FieldClicked = true;
            m_FieldAppeared = true;

            GameEvent.OnLevelStart.Invoke(m_LevelNum);
        }

        var gls = m_tutorial ? GameSettings.Instance.levelsForTutorials : GameSettings.Instance.levels;
        // On every fifth level a cell toggles between colour 0 and the level's mm colour. SetColor
        // gets the pair in swapped order depending on the current colour.
        if ((m_LevelNum) % 5 == 0)
        {
            if (cell.ColorId == 0)
                cell.SetColor(gls[m_LevelNum].mm, 0);
            else
                cell.SetColor(0, gls[m_LevelNum].mm);
        }
        else
        {
            // Otherwise the colour moves up by one and wraps to mm after cm. With mm = 1 and cm =
            // 4, colour 3 becomes 4 with next colour 1, and colour 4 becomes 1 with next colour 2.
            int cId = cell.ColorId + 1;
            int nId = cId + 1;
            if (cId > gls[m_LevelNum].cm)
            {
                cId = gls[m_LevelNum].mm;
                nId = gls[m_LevelNum].mm + 1;
            }
            else if (nId > gls[m_LevelNum].cm)
            {
                nId = gls[m_LevelNum].mm;
            }
            // The old colour is captured before any SetColor call, because the clicked cell itself
            // changes inside the loop below.
            int oldColorId = cell.ColorId;


            // When ChangeAllColors returns zero or more, every active cell that shares the clicked
            // cell's old colour moves to the same new pair. Otherwise only the clicked cell
            // changes.
            if (viewBoosters.ChangeAllColors() >= 0)
            {
                gameGrid.ActiveCells.ForEach(c =>
                {
                    if (c.ColorId == oldColorId)
                        c.SetColor(cId, nId, true);
                });
            }
            else
            {
                cell.SetColor(cId, nId, true);
            }
        }
    }

    public bool isGameplayRunning
    {
        get
        {
            // Unlike the check in Update, this ignores tutorial mode and m_finished.
            return m_FieldClicked && !m_paused && m_FieldAppeared;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Opens the pause flow when the app goes to the background during a clicked, unpaused,
        // non-tutorial level.
        if (pauseStatus && (!Instance.Paused && m_FieldClicked && !m_tutorial))
            GameEvent.OnPauseOpen.Invoke();
    }

    void Update()
    {
        // Uses scaled deltaTime, so setting Time.timeScale to zero also freezes the timer.
        // OnTimeIsOver is raised on every frame in which the time is zero or less and this
        // condition holds.
        if (m_FieldClicked && !m_paused && m_FieldAppeared && !m_tutorial)
        {
            m_Time -= Time.deltaTime;
            GameEvent.OnTimeUpdate.Invoke(m_Time);

            if (m_Time <= 0)
            {
                GameEvent.OnTimeIsOver.Invoke();
            }
        }
    }

    public void LoadLevel(int level, bool resetStats = false)
    {
        imgProgressBack.gameObject.SetActive(false);
        m_FieldClicked = false;
        m_FieldAppeared = false;

        // Level numbers wrap. With 101 levels, level 0 becomes 100 and level 101 becomes 1, so
        // list entry 0 is never loaded.
        if (level < 1)
            level = GameSettings.Instance.levels.Count - 1;
        else if (level >= GameSettings.Instance.levels.Count)
            level = 1;

        m_LevelNum = level;
        gameGrid.InitializeLevel(level, false);

        m_finished = false;
        m_paused = false;
        if (resetStats)
            ResetStats();

        // Raised before the cells appear, carrying whatever time remains at this point.
        GameEvent.OnLevelLoaded.Invoke(m_LevelNum, m_Time, Vars.CoinsTotal.Value);
        // In the tutorial, player input stays disabled, and the scripted presses call
        // OnCellClicked directly.
        CellSetInteractable(!m_tutorial);
        SetActive(true);

        // When the appear animation completes, the callback sets both flags and the timer starts.
        gameGrid.ShowCells(() =>
        {
            m_FieldClicked = true;
            m_FieldAppeared = true;
        });
        Time.timeScale = 1f;

        // Logged on the first level of each pack. Level 6 gives 6 % 5 == 1 and logs "pack_2".
        if (level % 5 == 1)
        {
            Analytics.LogEvent("play_pack", "pack_" + ((level / 5) + 1), "");
        }

        if (IsTutorial && level == 1)
        {
            // The finger is parked 150 units below the last active cell, where BeginTutorial later
            // picks it up.
            GameCell targetCell = gameGrid.ActiveCells[gameGrid.ActiveCells.Count - 1];
            tutorialFinger.rectTransform.position = targetCell.rectTransform.position + Vector3.down * 150;
            tutorialFinger.rectTransform.localScale = Vector3.one;
            tutorialFinger.gameObject.SetActive(true);

        }
    }

    public void ResetStats()
    {
        // The starting time is the base time plus the bonus bought in the shop.
        m_Time = GameSettings.Instance.StartGameplayTime + Vars.ShopStartTime.Value;
        MonoView<ViewCheckpoint>.Instance.ResetBoosters();
        sessionStartLevel = m_LevelNum;
    }

    public void CheckCompleteSessionAchievement()
    {
        // If the session started at level 3, the hidden achievement is submitted on completing
        // level 28 or any later level.
        if (m_LevelNum - sessionStartLevel >= 25)
        {
            GPApi.SubmitAchievementHidden();
        }
    }

    public void LoadNextLevel()
    {
        // LoadLevel wraps the number back to 1 past the last level and does not reset stats.
        LoadLevel(m_LevelNum + 1);
    }

    public void Pause()
    {
        // Only sets the flag, which stops the timer and drops clicks; Time.timeScale is left
        // unchanged.
        m_paused = true;
    }

    public void Resume()
    {
        m_paused = false;
    }

    public void SetActive(bool value)
    {
        gameGrid.gameObject.SetActive(value);
    }

    public void AddTime(float t)
    {
        // Listeners are notified at once, so the displayed time updates even while paused.
        m_Time += t;
        GameEvent.OnTimeUpdate.Invoke(m_Time);
    }


    void BeginTutorial(int level)
    {
        // Level 1: the finger moves to the last cell, then taps it three times, starting 0.5, 1.5
        // and 2.5 s after it arrives. Each tap shrinks the finger, presses the cell and regrows
        // the finger, and the finger hides after the third tap.
        if (level == 1)
        {
            GameCell cell = gameGrid.ActiveCells[gameGrid.ActiveCells.Count - 1];
            tutorialFinger.rectTransform.DOMove(cell.transform.position, 1f).OnComplete(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    // The loop variable is copied so each delayed callback keeps its own index,
                    // letting only the third tap hide the finger.
                    int index = i;
                    DOVirtual.DelayedCall(0.5f + 1f * i, () =>
                    {
                        tutorialFinger.rectTransform.DOScale(0.7f, 0.5f).SetEase(Ease.InExpo).OnComplete(() =>
                        {
                            PressCellAndDoClick(cell);
                            tutorialFinger.rectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutExpo).OnComplete(() =>
                            {
                                if (index == 2)
                                    tutorialFinger.gameObject.SetActive(false);
                            });
                        });
                    });
                }
            });
        }
        else if (level == 2)
        {
            // Level 2: taps cells 2, 3 and 1 in turn, moving between them. The finger hides right
            // after the last press is scheduled, before its click fires 0.2 s later.
            GameCell cell = gameGrid.ActiveCells[2];
            tutorialFinger.rectTransform.DOMove(cell.rectTransform.position, 0.5f).OnComplete(() =>
            {
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    tutorialFinger.rectTransform.DOScale(0.7f, 0.5f).SetEase(Ease.InExpo).OnComplete(() =>
                    {
                        PressCellAndDoClick(cell);
                        tutorialFinger.rectTransform.DOMove(gameGrid.ActiveCells[3].transform.position, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            PressCellAndDoClick(gameGrid.ActiveCells[3]);
                            tutorialFinger.rectTransform.DOMove(gameGrid.ActiveCells[1].transform.position, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                PressCellAndDoClick(gameGrid.ActiveCells[1]);
                                tutorialFinger.gameObject.SetActive(false);
                            });
                        });
                    });
                });
            });
        }
    }

    void PressCellAndDoClick(GameCell cell)
    {
        // Shows the cell pressed, then releases it after 0.2 s and runs its click handler as if it
        // had been tapped.
        cell.DoVirtualPress(true);
        DOVirtual.DelayedCall(0.2f, () =>
        {
            cell.DoVirtualPress(false);
            cell.OnCellClicked(cell);
        });
    }
}
