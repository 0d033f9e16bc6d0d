using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the board for a level from one cell template, colours it, plays the appear animation
/// and reports clicks and completion. The template is itself the first cell; the other cells are
/// clones placed under the same parent and kept for reuse between levels.
/// </summary>
public class GameGrid : MonoBehaviour
{
    public delegate void DelCellEvent(GameCell cell);
    public delegate void DelGridEvent();
    public delegate void DelGridProgress(float value);

    public event DelCellEvent OnBoardCompleted;
    public event DelCellEvent OnBoardCompletedCombo;
    public event DelCellEvent OnBoardCompletedDiamonds;
    public event DelCellEvent OnBoardCompletedDiamondsCombo;
    public event DelCellEvent OnGameCellClick;
    public event DelGridEvent OnGridAnimationBegin;
    public event DelGridEvent OnGridAnimationEnd;
    public event DelGridProgress OnGridAnimationUpdate;

    [SerializeField] GameCell cellTemplate;

    /// <summary>
    /// Seconds between two cells appearing.
    /// </summary>
    const float showInterval = 0.05f;

    List<GameCell> allCells = new List<GameCell>();
    List<GameCell> activeCells = new List<GameCell>();

    public List<GameCell> ActiveCells
    {
        get
        {
            return activeCells;
        }
    }

    GameSettings.Level level;
    int levelNum;
    bool completed;
    bool isShowing;
    Action onShowDone;

    /// <summary>
    /// Sets up w x h active cells for the level. Every cell starts at mm, except cc cells that
    /// start one step further along the level's cycle (the last cc cells in the tutorial, random
    /// ones otherwise), so tapping each of them round the cycle solves the board.
    /// </summary>
    public void InitializeLevel(int level, bool show)
    {
        bool tutorial = GamePlay.Instance.IsTutorial;
        var levels = tutorial ? GameSettings.Instance.levelsForTutorials : GameSettings.Instance.levels;
        this.level = levels[level];
        levelNum = level;
        completed = false;

        // A level change drops an unfinished appear animation without calling it back.
        StopAllCoroutines();
        isShowing = false;
        onShowDone = null;

        int w = this.level.w;
        int h = this.level.h;
        int count = w * h;

        if (allCells.Count == 0)
            allCells.Add(cellTemplate);
        while (allCells.Count < count)
            allCells.Add(Instantiate(cellTemplate, cellTemplate.transform.parent));

        var grid = GameSettings.Instance.gridSettings.Find(g => g.w == w && g.h == h);

        // Cells are anchored to the top centre of their parent: rows go down from topO and the
        // columns are centred horizontally.
        float step = grid.s + grid.sp;
        activeCells.Clear();
        for (int i = 0; i < allCells.Count; i++)
        {
            GameCell cell = allCells[i];
            if (i >= count)
            {
                cell.Deactivate();
                continue;
            }

            int row = i / w;
            int col = i % w;
            cell.Activate();
            cell.SetOverrideTopColor(null);
            cell.rectTransform.sizeDelta = new Vector2(grid.s, grid.s);
            cell.rectTransform.anchoredPosition = new Vector2((col - (w - 1) * 0.5f) * step, -(grid.topO + row * step + grid.s * 0.5f));
            cell.OnCellClicked = OnCellClick;
            activeCells.Add(cell);
        }

        ColorCells(tutorial);

        if (show)
            activeCells.ForEach(c => c.ShowItemAnimationIgnore());
        else
            activeCells.ForEach(c => c.ResetAnimator());
    }

    void ColorCells(bool tutorial)
    {
        int count = activeCells.Count;
        int shifted = Math.Min(level.cc, count);

        var order = new List<int>();
        for (int i = 0; i < count; i++)
            order.Add(i);

        if (!tutorial)
        {
            // Shuffled, so the first cc indexes are a random pick.
            for (int i = 0; i < count - 1; i++)
            {
                int j = UnityEngine.Random.Range(i, count);
                int tmp = order[i];
                order[i] = order[j];
                order[j] = tmp;
            }
        }
        else
        {
            // The scripted presses of the tutorial expect the last cc cells to be off.
            order.Reverse();
        }

        int start = level.mm;
        int off = NextColor(start);
        activeCells.ForEach(c => c.SetColor(start, off));
        for (int i = 0; i < shifted; i++)
            activeCells[order[i]].SetColor(off, NextColor(off));
    }

    /// <summary>
    /// The same cycle as GamePlay.OnGameCellClick: on levels divisible by 5 colour 0 and mm
    /// toggle, otherwise mm..cm in turn, wrapping back to mm.
    /// </summary>
    int NextColor(int colorId)
    {
        if (levelNum % 5 == 0)
            return colorId == 0 ? level.mm : 0;

        int next = colorId + 1;
        return next > level.cm ? level.mm : next;
    }

    void OnCellClick(GameCell cell)
    {
        if (OnGameCellClick != null)
            OnGameCellClick(cell);

        if (completed)
            return;

        int colorId = activeCells[0].ColorId;
        if (activeCells.Exists(c => c.ColorId != colorId))
            return;

        // Raised once per level, for the level's type t.
        completed = true;
        DelCellEvent handler;
        switch (level.t)
        {
            case 1:
                handler = OnBoardCompletedCombo;
                break;
            case 2:
                handler = OnBoardCompletedDiamonds;
                break;
            case 3:
                handler = OnBoardCompletedDiamondsCombo;
                break;
            default:
                handler = OnBoardCompleted;
                break;
        }
        if (handler != null)
            handler(cell);
    }

    /// <summary>
    /// Shows the active cells one after another. OnGridAnimationEnd and onDone follow once, when
    /// the last cell has appeared or when ShowCellsSkipAnimation cuts it short.
    /// </summary>
    public void ShowCells(Action onDone)
    {
        StopAllCoroutines();
        isShowing = true;
        onShowDone = onDone;

        activeCells.ForEach(c => c.ResetAnimator());
        if (OnGridAnimationBegin != null)
            OnGridAnimationBegin();
        if (OnGridAnimationUpdate != null)
            OnGridAnimationUpdate(0f);
        StartCoroutine(iShowCells());
    }

    IEnumerator iShowCells()
    {
        int count = activeCells.Count;
        for (int i = 0; i < count; i++)
        {
            activeCells[i].ShowItemAnimated();
            if (OnGridAnimationUpdate != null)
                OnGridAnimationUpdate((i + 1) / (float)count);
            yield return new WaitForSeconds(showInterval);
        }
        EndShowCells();
    }

    public void ShowCellsSkipAnimation()
    {
        StopAllCoroutines();
        activeCells.ForEach(c => c.ShowItemAnimationIgnore());
        EndShowCells();
    }

    void EndShowCells()
    {
        // Nothing to end when no ShowCells is running, e.g. a second skip.
        if (!isShowing)
            return;

        isShowing = false;
        Action done = onShowDone;
        onShowDone = null;

        if (OnGridAnimationUpdate != null)
            OnGridAnimationUpdate(1f);
        if (OnGridAnimationEnd != null)
            OnGridAnimationEnd();
        if (done != null)
            done();
    }

    public void CellSetInteractable(bool interactable)
    {
        activeCells.ForEach(c => c.SetInteractable(interactable));
    }
}
