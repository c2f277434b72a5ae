/*
 * Shows a tree of action cards in up to four depth rows below the player's current cell in the
 * task grid GC.current.eTaskTree, and animates picking one. InitActionTree hides every pooled card
 * and stacks the four row canvases so the nearest row draws on top. It then refills the rows from
 * the column GC.nNowTaskTreeX and the row GC.nNowTaskTreeY. While idle, Update pulses the
 * first-row cards. moveCards plays a sound, slides the tree toward the picked card and then hands
 * the choice to pageDefence. SelectActionCard stops input and the pulse. Each time the object is
 * enabled, the tree slides in from above.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ActionTreeCanvas : MonoBehaviour
{
    [HideInInspector]
    public Canvas canvas;
    public RectTransform rtActionTree;
    /// <summary>
    /// Card pools for depth rows 1 to 4; GetActionItem clones the first card of a row when that row
    /// runs out of inactive cards.
    /// </summary>
    public List<ActionCard> listActionCardD1;
    public List<ActionCard> listActionCardD2;
    public List<ActionCard> listActionCardD3;
    public List<ActionCard> listActionCardD4;
    public Canvas cvTree1;
    public CanvasGroup cgTree1;
    public Canvas cvTree2;
    public Canvas cvTree3;
    public Canvas cvTree4;
    private bool bActionReset = false;
    public RectTransform actionTreertTransform;
    /// <summary>
    /// Phase of the first-row pulse, running from 0 to 1 and then restarting.
    /// </summary>
    float fActionCardMotionTime = 0.0f;
    bool isMove = false;
    Vector2 vActionCardMotionAni = new Vector2(0.02f, 0.02f);
    private void Awake()
    {
        this.canvas = GetComponent<Canvas>();
    }
    public void Update()
    {
        if (!this.isMove)
        {
            // The phase advances 2 per second, so a pulse lasts 0.5 s. Scale is 1 + 0.02 *
            // sin(phase) on x and y: it reaches about 1.0168 at phase 1 (sin 1 ≈ 0.841), then
            // snaps back to 1 when the phase resets.
            this.fActionCardMotionTime = Mathf.Min(this.fActionCardMotionTime + Time.deltaTime * 2f, 1f);
            for (int i = 0; i < this.listActionCardD1.Count; i++)
            {
                this.listActionCardD1[i].rtTransform.localScale = Vector2.one + this.vActionCardMotionAni * Mathf.Sin(this.fActionCardMotionTime);
            }
            // Exact comparison works because Mathf.Min clamps the phase to exactly 1f.
            if (this.fActionCardMotionTime == 1f)
            {
                this.fActionCardMotionTime = 0f;
            }
        }
    }
    public void InitActionTree()
    {
        for (int i = 0; i < listActionCardD1.Count; ++i)
        {
            listActionCardD1[i].transform.localScale = new Vector2(1, 1);
            listActionCardD1[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listActionCardD2.Count; ++i)
        {
            listActionCardD2[i].transform.localScale = new Vector2(1, 1);
            listActionCardD2[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listActionCardD3.Count; ++i)
        {
            listActionCardD3[i].transform.localScale = new Vector2(1, 1);
            listActionCardD3[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listActionCardD4.Count; ++i)
        {
            listActionCardD4[i].transform.localScale = new Vector2(1, 1);
            listActionCardD4[i].gameObject.SetActive(false);
        }
        // Row 1 is drawn highest and row 4 shares the base canvas order, so nearer rows overlap
        // farther ones.
        cvTree1.sortingOrder = this.canvas.sortingOrder + 3;
        cvTree2.sortingOrder = this.canvas.sortingOrder + 2;
        cvTree3.sortingOrder = this.canvas.sortingOrder + 1;
        cvTree4.sortingOrder = this.canvas.sortingOrder;
        // Gives clicks back to row 1, which SelectActionCard turns off.
        cgTree1.blocksRaycasts = true;
        this.isMove = false;
        SetRandomAction();
    }
    void SetRandomAction()
    {
        // Dimension 0 of the grid is the column (x) and dimension 1 is the row (y) the player
        // moves down.
        int nMaxX = GC.current.eTaskTree.GetLength(0);
        int nMaxY = GC.current.eTaskTree.GetLength(1);
        int nIdxX = GC.nNowTaskTreeX;
        int nIdxY = GC.nNowTaskTreeY;
        // Nothing is shown when the current row is already past the grid.
        if (nMaxY <= nIdxY)
            return;
        List<int> listDepth2 = new List<int>();
        if (nMaxY > nIdxY + 1)
        {
            // If the cell straight below is empty, the anchor column shifts. It moves right when
            // the left cell below is missing or empty. Otherwise it moves left when the right cell
            // below is missing or empty. If both sides hold cards, it stays. Example: at x = 0
            // with [0,1] empty, nIdxX becomes 1.
            if (GC.current.eTaskTree[nIdxX, nIdxY + 1].Equals(TaskKey.eUnDeploy))
            {
                if (nIdxX - 1 < 0 || GC.current.eTaskTree[nIdxX - 1, nIdxY + 1].Equals(TaskKey.eUnDeploy))
                {
                    nIdxX += 1;
                }
                else if (nMaxX <= nIdxX + 1 || GC.current.eTaskTree[nIdxX + 1, nIdxY + 1].Equals(TaskKey.eUnDeploy))
                {
                    nIdxX -= 1;
                }
            }
            // The possibly shifted column is always reachable; its left and right neighbours are
            // added only when row nIdxY + 1 is not the grid's last row.
            listDepth2.Add(nIdxX);
            if (nIdxY + 1 < nMaxY - 1)
            {
                if (nIdxX > 0 && !GC.current.eTaskTree[nIdxX - 1, nIdxY + 1].Equals(TaskKey.eUnDeploy))
                {
                    listDepth2.Add(nIdxX - 1);
                }
                if (nMaxX > nIdxX + 1 && !GC.current.eTaskTree[nIdxX + 1, nIdxY + 1].Equals(TaskKey.eUnDeploy))
                {
                    listDepth2.Add(nIdxX + 1);
                }    
            }

            // Cards are created in column order, not in listDepth2 order, and the offset counts
            // only the created cards. Example: listDepth2 {1, 0, 2} yields columns 0, 1, 2 with
            // offsets 0, 1, 2.
            int nScrollViewOffset = 0;
            for (int i = 0; i < nMaxX; ++i)
            {
                if (GC.current.eTaskTree[i, nIdxY + 1].Equals(TaskKey.eUnDeploy))
                    continue;
                if (listDepth2.Contains(i))
                {
                    
                    GetActionItem(1).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nIdxY + 1]),
                         nIdxX,
                         i,
                         nIdxY + 1, nScrollViewOffset);
                    nScrollViewOffset++;

                }
            }
        }
        // Rows two to four below show every deployed cell with no reachability filter. All get
        // offset 1 and the anchor column worked out above.
        if (nMaxY > nIdxY + 2)
        {
            for (int i = 0; i < nMaxX; ++i)
            {
                if (GC.current.eTaskTree[i, nIdxY + 2].Equals(TaskKey.eUnDeploy))
                    continue;
                GetActionItem(2).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nIdxY + 2]),
                      nIdxX,
                      i,
                      nIdxY + 2, 1);
            }
        }
        if (nMaxY > nIdxY + 3)
        {
            for (int i = 0; i < nMaxX; ++i)
            {
                if (GC.current.eTaskTree[i, nIdxY + 3].Equals(TaskKey.eUnDeploy))
                    continue;
                GetActionItem(3).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nIdxY + 3]),
                                      nIdxX,
                                      i,
                                      nIdxY + 3, 1);
            }
        }
        if (nMaxY > nIdxY + 4)
        {
            for (int i = 0; i < nMaxX; ++i)
            {
                if (GC.current.eTaskTree[i, nIdxY + 4].Equals(TaskKey.eUnDeploy))
                    continue;
                GetActionItem(4).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nIdxY + 4]),
                                      nIdxX,
                                      i,
                                      nIdxY + 4, 1);
            }
        }
    }

    /// <summary>
    /// Returns the first inactive card in the row's pool. If there is none, it clones the row's
    /// first card under the same parent at that card's position and adds the clone to the pool. Any
    /// depth other than 1 to 3 maps to row 4. The row list needs at least one card, and the pool
    /// only moves on once a returned card is active.
    /// </summary>
    ActionCard GetActionItem(int nDepth)
    {
        ActionCard item = null;
        List<ActionCard> listItem;
        if (nDepth == 1)
        {
            listItem = listActionCardD1;
        }
        else if (nDepth == 2)
        {
            listItem = listActionCardD2;
        }
        else if (nDepth == 3)
        {
            listItem = listActionCardD3;
        }
        else
        {
            listItem = listActionCardD4;
        }
        for (int i = 0; i < listItem.Count; ++i)
        {
            if (!listItem[i].gameObject.activeSelf)
            {
                return listItem[i];
            }
        }
        GameObject obj = Instantiate(listItem[0].gameObject);
        obj.transform.SetParent(listItem[0].transform.parent);
        obj.transform.localScale = new Vector2(1, 1);
        obj.transform.localRotation = Quaternion.Euler(Vector2.zero);
        obj.transform.localPosition = listItem[0].transform.localPosition;
        item = obj.GetComponent<ActionCard>();
        listItem.Add(item);
        return item;
    }
    Coroutine crSlideAllTree;
    /// <summary>
    /// Eases the tree to (loc - 1) * 120 across and 160 down over one second of unscaled time, then
    /// reports the pick to pageDefence. Example: loc 0 ends at (-120, -160) and loc 2 at (120,
    /// -160).
    /// </summary>
    IEnumerator ClickAni(TaskKey eKey, int loc, int nIdxX, int nIdxY) {
        float fTime = 0.0f;
        RectTransform rt = actionTreertTransform;
        Vector2 vMove = new Vector2((loc - 1) * 120, -160);
        while (fTime < 1.0f)
        {
            fTime = Mathf.Min(1.0f, fTime + Time.unscaledDeltaTime);
            rt.anchoredPosition = vMove * Easing.Exponential.Out(fTime);
            yield return null;
        }
        pageDefence.obj.SelectActionCard(eKey, nIdxX, nIdxY);
        yield break;
    }
    public void moveCards(TaskKey eKey, int nIdxX, int nIdxY, int loc, ActionCard _itemSeleCard) {
        //펑!
        if (crSlideAllTree != null)
            StopCoroutine(crSlideAllTree);
        UIMgr.PlaySoundOneShot("se_097_actioncardselect");

        _itemSeleCard.StartActionCardSelectAni();
        StartCoroutine(ClickAni(eKey, loc, nIdxX, nIdxY));
    }

    /// <summary>
    /// Restarting here makes every activation replay the slide-in, even if an earlier one was still
    /// running.
    /// </summary>
    void OnEnable() {
        if (this.crSlideAllTree != null)
        {
            base.StopCoroutine(this.crSlideAllTree);
        }
        this.crSlideAllTree = base.StartCoroutine(this.SlideAllTree());
    }
    IEnumerator SlideAllTree() {
        float fTime = 0f;
        RectTransform rt = this.actionTreertTransform;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * 0.8f);
            // y falls from 2048 to 0 over 1.25 s of unscaled time (0.8 per second), with
            // exponential ease-out, so it also runs while the game is paused.
            rt.anchoredPosition = new Vector2(0f, 2048f - 2048f * Easing.Exponential.Out(fTime));
            yield return null;
        }
        yield break;
    }
    public void SelectActionCard()
    {
        // Blocks clicks on row 1 and stops the pulse so the chosen card is not scaled;
        // InitActionTree undoes both.
        this.cgTree1.blocksRaycasts = false;
        this.isMove = true;
    }
}
