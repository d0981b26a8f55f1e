/*
 * A recycling scroll list: it keeps a small pool of Line rows, each with maxPerLine items, and
 * reuses them as the panel scrolls so the pool stands in for lineCount logical lines.
 * BuildInventory creates or grows the pool and stores the callbacks. Every move through
 * MoveRelative, MoveToPos or SetDragAmount calls UpdateList, which recycles rows from head to tail
 * or back. RepositionLine places a row for its idx and calls onRefresh so the caller can fill in
 * its data. The bounds property returns virtual bounds sized for all lines, so the scroll limits
 * act as if every line existed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class XSUIDraggablePanelInventory : UIDraggablePanel
{
    /// <summary>
    /// One row of pooled items (a column in horizontal mode); idx is the logical line it currently
    /// shows.
    /// </summary>
    public class Line
    {
        public GameObject[] go;
        public int idx;
        //데이터를 저장할수 있다 주로 사이즈나 스트링을 보냄
        public object data;

        /// <summary>
        /// The pool holds at most this many lines plus availableAdd, however many lines the data
        /// needs.
        /// </summary>
        public const int availableCount = 9;
    }

    public override void Start()
    {
        base.Start();
        // Forcing maxPerLine to at least 1 keeps the line-count division from dividing by zero.
        grid = GetComponentInChildren<UIGrid>();
        xslist = grid.GetComponent<XSUIList>();
        grid.maxPerLine = (grid.maxPerLine > 0) ? grid.maxPerLine : 1;
    }

    //재정의 생성자 대신 사용 Awake
    public override void Awake()
    {
        base.Awake();
    }

    public override void UpdateList()
    {
        // Scroll distance from the position captured on the first BuildInventory.
        Vector3 relative = mTrans.localPosition-originLocalPosition;

        if (scale.x > 0f)
        {
            Vector3 localPosition = mTrans.localPosition;
            // Moving left exposes lines on the right, so the index is that of the right edge:
            // relative.x -250, clip width 400 and cell width 100 give idx 6. With Tail.idx 5,
            // HeadToTail(6) then moves head rows to the end.
            if (localPosition.x < previousLocalPosition.x)  //왼쪽
            {
                int idx = (int)((Mathf.Abs(relative.x) + panel.clipRange.z) / (grid.cellWidth* grid.transform.localScale.x));
                // The index is clamped to the last line; with zero lines the upper bound is 0.
                idx = Mathf.Clamp(idx, 0, ((lineCount - 1) >= 0 ? lineCount - 1 : 0));
                if(Tail != null && Tail.idx < lineCount-1 && idx >= Tail.idx)
                    HeadToTail(idx);
            }
            else
            {
                // Moving right, the index is that of the leftmost visible line; at or before
                // Head.idx, rows are taken from the tail and moved to the front.
                int idx = (int)(Mathf.Abs(relative.x) / (grid.cellWidth* grid.transform.localScale.x));
                idx = Mathf.Clamp(idx, 0, (lineCount - 1 >= 0 ? lineCount - 1 : 0));
                if (Head != null && Head.idx > 0 && idx <= Head.idx)
                    TailToHead(idx);
            }
        }
        else if (scale.y > 0f)
        {
            Vector3 localPosition = mTrans.localPosition;
            if (localPosition.y > previousLocalPosition.y)  //위로
            {
                // Content moving up reveals lines further down, so the bottom edge (offset plus
                // clip height) is the index to test against the tail.
                int idx = (int)((Mathf.Abs(relative.y) + panel.clipRange.w) / (grid.cellHeight* grid.transform.localScale.y));
                idx = Mathf.Clamp(idx, 0, (lineCount - 1 >= 0 ? lineCount - 1 : 0));
                if (Tail != null && Tail.idx < lineCount - 1 && idx >= Tail.idx)
                    HeadToTail(idx);
            }
            else
            {
                // This case uses relative.y without Abs; a negative offset truncates toward zero
                // or below, and the clamp maps it to 0.
                int idx = (int)(relative.y / (grid.cellHeight* grid.transform.localScale.y));
                idx = Mathf.Clamp(idx, 0, (lineCount - 1 >= 0 ? lineCount - 1 : 0));
                if (Head != null && Head.idx > 0 && idx <= Head.idx)
                    TailToHead(idx);
            }
        }

        // Stored so that the next call can tell which direction the panel moved.
        previousLocalPosition = mTrans.localPosition;
    }

    public override void MoveRelative(Vector3 relative)
    {
        // Calling UpdateList after each base move keeps the recycled rows following the drag.
        base.MoveRelative(relative);
        UpdateList();
    }

    public override void MoveToPos(Vector3 pos,Vector2 clipRange)
    {
        base.MoveToPos(pos, clipRange);
        UpdateList();
    }

    //드래그할때 잦은 갱신때문에 버그가 심각하게 굴러서 새로 메서드를 작성함
    //결과적으로 원래 함수를 복사해서 수정하는 수준에 머물렀을뿐이다
    public override void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        // x and y in 0..1 are lerped between bounds edges inset by half the clip size and widened
        // by soft clip. For bounds x from 0 to 1000 and clip width 400, left is 200 and right is
        // 800, so x 0.5 targets 500.
        DisableSpring();
        Bounds b = bounds;
        Vector3 bmax=b.max;
        Vector3 bmin=b.min;

        // Bounds with no size on either axis leave nothing to scroll, so the method returns.
        if (bmin.x == bmax.x || bmin.y == bmax.y)
            return;

        Vector4 c = this.mPanel.clipRange;
        float halfWidth = c.z * 0.5f;
        float halfHeight = c.w * 0.5f;
        float left = bmin.x + halfWidth;
        float right = bmax.x - halfWidth;
        float bottom = bmin.y + halfHeight;
        float top = bmax.y - halfHeight;
        if (this.mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= this.mPanel.clipSoftness.x;
            right += this.mPanel.clipSoftness.x;
            bottom -= this.mPanel.clipSoftness.y;
            top += this.mPanel.clipSoftness.y;
        }
        float targetX = Mathf.Lerp(left, right, x);
        float targetY = Mathf.Lerp(top, bottom, y);
        // Without scroll bars, the transform moves opposite to the clip center's shift, so the
        // visible window stays in place while content scrolls. UpdateList then recycles rows for
        // the new position.
        if (!updateScrollbars)
        {
            Vector3 localPosition = mTrans.localPosition;
            if (scale.x != 0f)
            {
                localPosition.x += c.x - targetX;
            }
            if (scale.y != 0f)
            {
                localPosition.y += c.y - targetY;
            }
            mTrans.localPosition = localPosition;
            this.UpdateList();
        }
        c.x = targetX;
        c.y = targetY;
        this.mPanel.clipRange = c;
        if (updateScrollbars)
        {
            this.UpdateScrollbars(false);
        }
    }

    /// <summary>
    /// Called with a line each time it is placed or refreshed, so the caller can fill its items for
    /// line.idx.
    /// </summary>
    public delegate void callbackRefresh(Line line);

    /// <summary>
    /// These no-op defaults are replaced by whatever BuildInventory is given, null included, so
    /// each call site checks for null.
    /// </summary>
    callbackRefresh onRefresh = delegate(Line a){};

    public delegate void restrictFunction();
    restrictFunction onRestrict = delegate() { };

    /// <summary>
    /// realCount is the item count; lineCount is realCount divided by maxPerLine, rounded up.
    /// </summary>
    int realCount;
    int lineCount;
    UIGrid grid;
    XSUIList xslist;

    Vector3 previousLocalPosition;

    /// <summary>
    /// Set at the end of the first complete BuildInventory; later calls only grow the pool and
    /// refresh.
    /// </summary>
    bool isBuildedInventory;

    /// <summary>
    /// Kept sorted by idx, so the first entry is Head and the last is Tail.
    /// </summary>
    List<Line> list = new List<Line>();
    //currnet total bounds
    Bounds tempBounds = new Bounds();

    //생성된 라인을 반환한다
    public List<Line> lineList { get { return list; } }

    public bool isBuilded { get { return isBuildedInventory; } }
    public Line Head { get { return list.Count > 0 ? list[0] : null; } }
    public Line Tail { get { return list.Count > 0 ? list[list.Count - 1] : null; } }

    public Line ActiveHead
    {
        get
        {
            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                // A line counts as active when its first item is active; lines with no items are
                // skipped.
                if (list[i].go.Length > 0 && list[i].go[0].activeSelf) return list[i];
            }
            return null;
        }
    }

    public Line ActiveTail
    {
        get
        {
            for (int i = list.Count-1; i >= 0; --i)
            {
                if (list[i].go.Length > 0 && list[i].go[0].activeSelf) return list[i];
            }
            return null;
        }
    }

    protected override bool shouldMove
    {
        get
        {
            // With disableDragIfFits, dragging is still allowed whenever the pool does not reach
            // the first or last logical line. Otherwise the bounds are compared with the clip
            // rect; a zero clip size falls back to the screen width or height as the half extent.
            if (!disableDragIfFits) return true;
            if (Head != null && Head.idx > 0) return true;
            if (Tail != null && Tail.idx <realCount-1) return true;
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            Vector4 clip = mPanel.clipRange;
            Bounds b = bounds;
            float hw = clip.z != 0f ? clip.z * 0.5f : Screen.width;
            float hh = clip.w != 0f ? clip.w * 0.5f : Screen.height;

            if (!Mathf.Approximately(scale.x, 0f))
            {
                Vector3 min=b.min;
                if (min.x < clip.x - hw) return true;

                Vector3 max=b.max;
                if (max.x > clip.x + hw) return true;
            }

            if (!Mathf.Approximately(scale.y, 0f))
            {
                Vector3 min = b.min;
                if (min.y < clip.y - hh) return true;
                if (b.max.y > clip.y + hh) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Names of the materials used by the panel's current draw calls, with duplicates removed.
    /// </summary>
    public HashSet<string> usingMaterials
    {
        get
        {
            HashSet<string> set = new HashSet<string>();
            BetterList<UIDrawCall> drawCalls = this.mPanel.drawCalls;
            for (int i = 0, imax = drawCalls.size; i < imax; ++i)
            {
                UIDrawCall drawCall = drawCalls.buffer[i];
                if (drawCall.material != null)
                    set.Add(drawCall.material.name);
            }
            return set;
        }
    }

    //실제 컨텐츠 바운드를 반환
    Bounds realBounds
    {
        get
        {
            // Cached until RepositionLine clears mCalculatedBounds.
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                //패널의 transform에 대비한 각 자식의 바운드 총 합을 구한다
                mBounds = NGUIMath.CalculateRelativeWidgetBounds2(mTrans,this);
            }
            return mBounds;
        }
    }

    //가상의 바운드
    //인벤은 리스트를 재활용해서 가끔씩 바운드를 늘려줌
    //결과적으로 같은 사이즈를 유지하면서도 center yscroll이 동작해서
    //끝에서 끝까지 올 수 있음
    Bounds virtualBounds
    {
        get
        {
            Bounds b = realBounds;
            Vector2 min = b.min;
            Vector2 max = b.max;

            // count is the number of lines from the active head to the active tail, and is 0 when
            // none is active.
            int count = ActiveHead == null || ActiveTail == null ? 0 : Mathf.Abs(ActiveTail.idx - ActiveHead.idx + 1);
            if (count > 0)
            {
                float cell = scale.x > 0 ? (max.x - min.x) / count : (max.y - min.y) / count;

                if (scale.x > 0)
                {
                    cell = cell > grid.cellWidth ? cell : grid.cellWidth;
                    max.x += ((lineCount-1) - ActiveTail.idx) * cell;
                    min.x -= ActiveHead.idx * cell;
                }
                else if (scale.y > 0)
                {
                    cell = cell > grid.cellHeight ? cell : grid.cellHeight;
                    max.y += ActiveHead.idx * cell;
                    min.y -= ((lineCount-1) - ActiveTail.idx) * cell;
                }
            }

            // min and max were kept as Vector2, so the rebuilt bounds have z at zero.
            tempBounds.center = min;
            tempBounds.size = Vector3.zero;
            tempBounds.Encapsulate(max);
            return tempBounds;
        }
    }

    /// <summary>
    /// 패널 시스템이지만 virtualBounds를 통해서 상대적인 패널보드을 구할수 있다
    /// virutalBounds로 오버라이드 해서 가상의 바운드를 생성해 사이즈를 계산한다
    /// 만약 원래 바운드를 계산하고 싶다면 realbounds를 이용하면 된다
    /// </summary>
    public override Bounds bounds { get { return virtualBounds; } }

    /// <summary>
    /// Captured only on the first build; all index and reset math is measured from it.
    /// </summary>
    Vector3 originLocalPosition;

    /// <summary>
    /// A repeat call after a build takes the first branch: it recounts the lines, grows the pool if
    /// needed, replaces the callbacks and data, and repositions, but never shrinks the pool. A
    /// first call that finds no grid or list returns without marking the inventory built, so a
    /// later call tries again.
    /// </summary>
    public void BuildInventory(int count, callbackRefresh onRefresh = null, GameObject listener = null, restrictFunction onRestrict = null, object data = null, int availableAdd = 0)
    {
        //다시 만들것이 아니라면 라인을 추가한다
        if (isBuildedInventory)
        {
            // Example: 23 items with maxPerLine 4 give 5 full lines plus a remainder, so lineCount
            // is 6.
            realCount = count;
            lineCount = (realCount / grid.maxPerLine);
            if (realCount % grid.maxPerLine != 0) ++lineCount;

            int datasize2 = lineCount >= Line.availableCount ? Line.availableCount : lineCount;
            datasize2 += availableAdd;

            //라인이 부족하면 늘려준다
            if (list.Count < datasize2)
            {
                // New lines get idx values after the existing pool count, whatever idx values the
                // current lines show.
                int repeat = datasize2 - list.Count;
                int existingLineCount = this.list.Count;
                for (int i = 0; i < repeat; ++i)
                {
                    Line line = new Line();
                    line.go = new GameObject[grid.maxPerLine];
                    for (int j = 0; j < line.go.Length; ++j)
                    {
                        line.go[j] = xslist.AddItem("item", (listener != null) ? listener : gameObject);
                    }
                    line.idx = existingLineCount + i;
                    line.data = data;
                    list.Add(line);
                }
            }

            this.onRefresh = onRefresh;
            this.onRestrict = onRestrict;

            //매번 리포지션이 될때마다 데이터를 항상 갱신하준다
            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                // The data object is pushed to every line, old and new, before they are
                // repositioned.
                list[i].data = data;
            }

            RepositionList();
            grid.skipReposition = true;
            return;
        }

        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
        originLocalPosition = mTrans.localPosition;
        // The search includes inactive children and takes the first grid and the first XSUIList
        // under it.
        UIGrid[] nextGrid = GetComponentsInChildren<UIGrid>(true);
        grid = (nextGrid.Length > 0) ? nextGrid[0] : null;
        XSUIList[] lists = grid != null ? grid.GetComponentsInChildren<XSUIList>(true) : new XSUIList[0];
        xslist = lists.Length > 0 ? lists[0] : null;

        if (grid == null || xslist == null) return;

        grid.maxPerLine = (grid.maxPerLine > 0) ? grid.maxPerLine : 1;

        this.onRefresh = onRefresh;
        this.onRestrict = onRestrict;

        realCount = count;
        lineCount = (realCount / grid.maxPerLine);
        if (realCount % grid.maxPerLine != 0) ++lineCount;

        // Existing items and lines are dropped before the fresh pool is created with idx 0 upward.
        xslist.ClearItems();
        list.Clear();

        int datasize = lineCount >= Line.availableCount ? Line.availableCount : lineCount;
        datasize += availableAdd;
        
        for (int i = 0; i < datasize; ++i)
        {
            Line line = new Line();
            line.go = new GameObject[grid.maxPerLine];
            for (int j = 0; j < line.go.Length; ++j)
            {
                line.go[j] = xslist.AddItem("item", (listener != null) ? listener : gameObject);
            }
            line.idx = i;
            line.data = data;
            list.Add(line);
        }
        RepositionList();
        grid.skipReposition = true;

        isBuildedInventory = true;
    }

    private void HeadToTail(int idx)
    {
        //데이터갱신
        int startLine = (Tail.idx < lineCount - 1 && Tail.idx == idx) ? 1 : idx - Tail.idx;
        int loop = startLine <= list.Count ? startLine : list.Count;
        int line_next = (Tail.idx + 1) + ((startLine <= list.Count) ? 0 : startLine - list.Count);
        for (int i = 0; i < loop; ++i)
        {
            list[i].idx = line_next + i;
            // Clamped to lineCount - 1, or to the pool size - 1 when the pool is larger than the
            // line count.
            list[i].idx = Mathf.Clamp(list[i].idx, 0, lineCount >= list.Count ? lineCount - 1 : list.Count - 1);
            RepositionLine(list[i]);
        }
        //리스트 정렬
        list.Sort(delegate(Line x, Line y) { return x.idx - y.idx; });
    }

    /// <summary>
    /// Mirror of HeadToTail: the last loop lines get idx values counting down from Head.idx - 1.
    /// With Head.idx 12 and idx 10, startLine is 2, so the last two lines become 11 and 10 before
    /// the list is re-sorted.
    /// </summary>
    private void TailToHead(int idx)
    {
        //데이터갱신
        int startLine = (Head.idx > 0 && Head.idx == idx) ? 1 : Head.idx - idx;
        int loop = startLine <= list.Count ? startLine : list.Count;
        int line_next = (Head.idx - 1) - ((startLine <= list.Count) ? 0 : startLine - list.Count);
        for (int i = list.Count - loop; i < list.Count; ++i)
        {
            list[i].idx = line_next - (i - (list.Count - loop));
            list[i].idx = Mathf.Clamp(list[i].idx, 0, lineCount >= list.Count ? lineCount - 1 : list.Count - 1);
            RepositionLine(list[i]);
        }
        //리스트 정렬
        
        list.Sort(delegate(Line x, Line y) { return x.idx - y.idx; });
    }

    //아이템 갱신
    private void RepositionLine(Line line)
    {
        // Horizontal mode places a line as a column at x = cellWidth * idx with items going down;
        // vertical mode places a row at y = -cellHeight * idx (idx 3 with cellHeight 80 gives
        // -240). Afterwards onRefresh fills the line and the bounds are marked for recalculation.
        for (int i = 0; i < line.go.Length; ++i)
        {
            Vector3 localPosition = line.go[i].transform.localPosition;
            if (scale.x > 0f)
            {
                localPosition.x = grid.cellWidth * line.idx;
                localPosition.y = -grid.cellHeight * i;
            }
            else if (scale.y > 0f)
            {
                localPosition.x = grid.cellWidth * i;
                localPosition.y = -grid.cellHeight * line.idx;
            }

            line.go[i].transform.localPosition = localPosition;
        }

        if (onRefresh != null)
            onRefresh(line);

        mCalculatedBounds = false;
    }

    //현재 정렬된 데이터 중 가장 첫번째
    public override int GetStartIndex(bool adjustItemCenter)
    {
        // The first visible line is the scroll distance divided by the scaled cell size; a
        // position past the origin counts as 0. Horizontally, adjustItemCenter adds half a cell,
        // so an offset of -350 with cell 100 gives 4 instead of 3.
        int startIndex = 0;	
        if (scale.x > 0f)
        {
            Vector3 currentPos = mTrans.localPosition - originLocalPosition;
            if (adjustItemCenter)
                currentPos.x -= grid.cellWidth * grid.transform.localScale.x * 0.5f;
            {
                Vector3 localPosition = mTrans.localPosition;
                if (localPosition.x > originLocalPosition.x) currentPos.x = 0f;
                startIndex = (int)(Mathf.Abs(currentPos.x) / (grid.cellWidth * grid.transform.localScale.x));
            }
        }
        else if (scale.y > 0f)
        {
            Vector3 currentPos = mTrans.localPosition - originLocalPosition;
            Vector3 localPosition = mTrans.localPosition;
            if (localPosition.y < originLocalPosition.y) currentPos.y = 0f;
            startIndex = (int)(Mathf.Abs(currentPos.y) / (grid.cellHeight * grid.transform.localScale.y));
        }
        return startIndex;
    }

    public int GetLastIndex(bool adjustItemCenter)
    {
        // Same as GetStartIndex, but measured at the far edge of the clip. Vertically, an offset
        // of 300 with clip height 400 and cell 100 gives 7.
        int startIndex = 0;
        if (scale.x > 0f)
        {
            Vector3 currentPos = mTrans.localPosition - originLocalPosition;
            if (adjustItemCenter)
                currentPos.x -= grid.cellWidth * grid.transform.localScale.x * 0.5f;
            {
                Vector3 localPosition = mTrans.localPosition;
                if (localPosition.x > originLocalPosition.x) currentPos.x = 0f;
                currentPos.x -= panel.clipRange.z;
                startIndex = (int)(Mathf.Abs(currentPos.x) / (grid.cellWidth * grid.transform.localScale.x));
            }
        }
        else if (scale.y > 0f)
        {
            Vector3 currentPos = mTrans.localPosition - originLocalPosition;
            Vector3 localPosition = mTrans.localPosition;
            if (localPosition.y < originLocalPosition.y) currentPos.y = 0f;
            currentPos.y += panel.clipRange.w;
            startIndex = (int)(Mathf.Abs(currentPos.y) / (grid.cellHeight * grid.transform.localScale.y));
        }
        return startIndex;
    }

    //리스트 리프레쉬
    public void RepositionList()
    {
        // After placing every line, bounds are restricted through onRestrict if set. Otherwise
        // this happens one frame later via the coroutine when the object is active, or at once
        // when it is inactive. The inactive case first marks the bounds as calculated, so
        // realBounds returns the stored mBounds.
        for (int i = 0; i < list.Count; ++i)
        {
            RepositionLine(list[i]);
        }

        //백그라운드에 있을때 제대로 동작하지 않는다
        //보냈으나 적용 불가
        if (onRestrict != null)
            onRestrict();
        else if (gameObject.activeInHierarchy)
            StartCoroutine("callRestrictWithinBounds");
        else
        {
            mCalculatedBounds = true;
            RestrictWithinBounds(false);
        }
    }

    IEnumerator callRestrictWithinBounds()
    {
        // Waits one frame before restricting.
        yield return null;
        RestrictWithinBounds(false);
    }

    //액티브 된 라인을 첫줄을 기준으로 전부 갱신시킨다. UpadteList와 다름
    public void callRegisteredFuntion()
    {
        // Reruns onRefresh on every line without moving any of them; when onRefresh is null the
        // restrict step is skipped too.
        if (onRefresh != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                onRefresh(list[i]);
            }
            if (onRestrict != null)
                onRestrict();
            else if (gameObject.activeInHierarchy)
                StartCoroutine("callRestrictWithinBounds");
            else
                RestrictWithinBounds(false);
        }
    }

    /// <summary>
    /// Empties the items and the pool but leaves isBuildedInventory set, so the next BuildInventory
    /// takes the grow path. The lookup here skips inactive children.
    /// </summary>
    public void Clear()
    {
        grid = GetComponentInChildren<UIGrid>();
        if (grid != null)
            xslist = grid.GetComponent<XSUIList>();

        if (xslist != null)
            xslist.ClearItems();
        list.Clear();

        if (xslist != null)
        {
            xslist.repositionOnLateUpdate = true;
            xslist.repositionCallback = RepositionList;
        }
    }

    /// <summary>
    /// Jumps the view to line index: it disables any spring, moves the transform index cells from
    /// the origin and shifts the clip by the opposite amount. With vertical cellHeight 100, scale 1
    /// and index 5, the transform y becomes origin + 500 and the clip y becomes originClipRange.y -
    /// 500. The rows are then recycled and any centering children recenter. Bounds are restricted
    /// only for an index outside 0..realCount-1.
    /// </summary>
    public void ResetPosition_V2(int index=0)
    {
        if (grid == null) return;

        SpringPanel sp = gameObject.GetComponent<SpringPanel>();
        if (sp != null)
            sp.enabled = false;

        Vector3 localPostion= Vector3.zero;

        if (scale.x > 0f)
        {
            localPostion = new Vector3(grid.cellWidth * grid.transform.localScale.x * index * -1, 0f,0f);
        }
        else if (scale.y > 0f)
        {
            localPostion = new Vector3(0f, grid.cellHeight * grid.transform.localScale.y * index, 0f);
        }

        mTrans.localPosition = originLocalPosition + localPostion;

        //클립북 x을 움직인 만큼 반대로 이동
        Vector4 clipPanel = mPanel.clipRange;
        clipPanel.x = originClipRange.x - localPostion.x;
        clipPanel.y = originClipRange.y - localPostion.y;
        mPanel.clipRange = clipPanel;

        UpdateScrollbars(false);//onlyview update

        UpdateList();

        XSUICenterOnChild center = gameObject.GetComponentInChildren<XSUICenterOnChild>();
        if (center != null)
            center.Recenter();
        UICenterOnChild c = gameObject.GetComponentInChildren<UICenterOnChild>();
        if (c != null)
            c.Recenter();

        //커스텀 수준에서 체크
        if (index < 0 || index >= realCount)
            RestrictWithinBounds(false);
    }
}
