/*
 * Recycles a small pool of row widgets inside an NGUI scroll view, so a long list of items can be
 * shown with only a few live objects. Awake measures the clip area, works out how many cells fit
 * and builds a pool of that many plus two. Init then records the item count, places two empty end
 * widgets at the first and last item slots and applies a ScrollType. Offset and index setters move
 * the panel and rebind the pool through RefreshView. Update, onMomentumMove and the Move methods
 * rebind only when the index derived from the clip offset changes, and each pooled Node receives
 * its item through SetInfo.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScrollViewHelper : MonoBehaviour {
	public Transform root;
	public GameObject Node;

	public bool autoSizeClip;
	public float cellWidth ;
	public float cellHight ;

	/// <summary>
	/// Pooled nodes, kept ordered by the item index each one shows; RefreshView relies on that
	/// order when it recycles nodes from either end.
	/// </summary>
	private List<Node> cacheNodes = new List<Node>();

	private UIScrollView scrollView;
	private UIPanel panel;
	private UIGrid grid;

	public List<Node> Nodes { get { return cacheNodes; } }

	public UIScrollView ScrollView { get { return scrollView; } }

	private float panelWidth;
	private float panelHight;

	/// <summary>
	/// Last index seen by Update, onMomentumMove and the Move methods, used to skip rebinding when
	/// the first visible item has not changed.
	/// </summary>
	private int curIndex;
	/// <summary>
	/// Item count captured by Init; RefreshView and the index clamps use this rather than
	/// Data.Count, so a change to Data needs another Init.
	/// </summary>
	private int count;
	private int showCount;
	/// <summary>
	/// Largest scroll distance in pixels, at which the last item ends on the inner clip edge; it is
	/// 0 when every item fits.
	/// </summary>
	private int maxOffset;
    
	private Transform sNode;
	private Transform eNode;
	private Transform mTransform;
	/// <summary>
	/// Set by MoveToIndex so Update keeps rebinding while the spring animates; cleared by
	/// onMomentumMove and OnDisable.
	/// </summary>
	private bool autoDragging = false;

	public int MaxShowCount{ get{ return this.showCount;} }

	public int SelectIndex = 0;

	/// <summary>
	/// Returns the pooled node bound to SelectIndex, or the first pooled node when that item is not
	/// currently held by the pool.
	/// </summary>
	public Node SelectNode {
		get {
			foreach (var node in this.cacheNodes) {
				if(node.NodeIndex == this.SelectIndex)
				{
					return node;
				}
			}
			return this.cacheNodes[0];
		}
	}

    /// <summary>
    /// Init calls this itself when the scroll view is not yet cached. The grid is disabled so it
    /// will not reposition the pooled nodes, which RefreshView places by hand; only its cell size
    /// is kept.
    /// </summary>
    public void Awake() {
        if (Node != null)
            Node.SetActive(false);

        if (scrollView == null)
            scrollView = GetComponent<UIScrollView>();
        if (panel == null) panel = scrollView.GetComponent<UIPanel>();
        if (grid == null) grid = root.GetComponent<UIGrid>();
        mTransform = transform;
        if (grid != null) {
            grid.enabled = false;
            cellWidth = grid.cellWidth;
            cellHight = grid.cellHeight;
        }
        if (autoSizeClip) {
            if (scrollView.movement == UIScrollView.Movement.Horizontal) {
                panel.SetRect(0, 0, GameCore.Config.ViewSize.x, panel.GetViewSize().y);
            } else if (scrollView.movement == UIScrollView.Movement.Vertical) {
                panel.SetRect(0, 0, panel.GetViewSize().x, GameCore.Config.ViewSize.y);
            }
        }
        panelWidth = panel.GetViewSize().x;
        panelHight = panel.GetViewSize().y;

        panel.clipOffset = Vector2.zero;
        mTransform.localPosition = Vector3.zero;
        if (scrollView.movement == UIScrollView.Movement.Horizontal) {
            // Counts the cells that fit inside the soft clip edges, rounded up: a 600-wide panel
            // with softness 0 and 100-wide cells gives 6.
            showCount = Mathf.CeilToInt((panelWidth - panel.clipSoftness.x * 2) / cellWidth);
            // Shifts root so the left edge of item 0 sits on the inner left clip edge; in that
            // example root goes to x = -250 and item 0 spans -300 to -200.
            root.localPosition = Vector3.left * (panelWidth / 2 - panel.clipSoftness.x - cellWidth / 2);
        } else if (scrollView.movement == UIScrollView.Movement.Vertical) {
            showCount = Mathf.CeilToInt((panelHight - panel.clipSoftness.y * 2) / cellHight);
            root.localPosition = Vector3.up * (panelHight / 2 - panel.clipSoftness.y - cellHight / 2);
        }
        if (cacheNodes.Count == 0) {
            int i = 0;
            // The post-increment runs the body showCount + 2 times, so 6 visible cells give 8
            // pooled nodes, leaving spares for partly visible cells as the list moves.
            while (i++ < showCount + 2) {
                var obj = Single<GameCore.UIHandler>.Instance.Instantiate(this.Node, root);
                Node node = obj.GetComponent<Node>();
                cacheNodes.Add(node);
                node.viewHelper = this;
                obj.SetActive(false);
            }
            // Callbacks are hooked only when the pool is first built, so a repeated Awake call
            // does not hook them again.
            scrollView.onMomentumMove = onMomentumMove;
            scrollView.onDragStarted = onDragStart;
        }
        // Empty cell-sized widgets that Init places at the first and last item positions, so the
        // content bounds the scroll view measures span the whole list rather than just the pooled
        // nodes.
        if (sNode == null) {
            var sWidget = new GameObject();
            sWidget.name = "sNode";
            var s = sWidget.AddComponent<UIWidget>();
            s.SetRect(0, 0, cellWidth, cellHight);
            sNode = sWidget.transform;
            sNode.parent = root;
            sNode.localScale = Vector3.one;
        }
        if (eNode == null) {
            var eWidget = new GameObject();
            eWidget.name = "eNode";
            var e = eWidget.AddComponent<UIWidget>();
            e.SetRect(0, 0, cellWidth, cellHight);
            eNode = eWidget.transform;
            eNode.parent = root;
            eNode.localScale = Vector3.one;
        }
    }

    void Update() {
        // Polls each frame only while a drag or a MoveToIndex spring is in progress.
        if (scrollView.isDragging || autoDragging) {
            if (CurrentIndex != curIndex) {
                curIndex = CurrentIndex;
                RefreshView();
            }
        }
    }
    void OnDisable() {
        autoDragging = false;
    }

    void onDragStart() {

        // Hooked for each drag and cleared in onStoppedMoving, so onStopped fires once after each
        // user drag.
        scrollView.onStoppedMoving = onStoppedMoving;
    }

    public GameCore.CallBack onStopped;

    void onStoppedMoving() {
        if (onStopped != null) onStopped();
        scrollView.onStoppedMoving = null;
    }


    void onMomentumMove() {
        if (CurrentIndex != curIndex) {
            curIndex = CurrentIndex;
            RefreshView();
        }
        autoDragging = false;
    }

	/// <summary>
	/// Copies the items into Data as objects, replacing its previous contents, then rebuilds while
	/// keeping the current scroll offset.
	/// </summary>
	public void Init<T>(List<T> data)
	{
		this.Data.Clear();
		for (int i = 0; i < data.Count; i++) {
			this.Data.Add(data[i]);

		}
		this.Init(ScrollType.KeepCurrentOffset);
	}

	/// <summary>
	/// Backing list shared by Data and RefreshView; the Data setter replaces it without calling
	/// Init.
	/// </summary>
	private List<object> DataList = new List<object>();

	public List<object> Data {
		get { return DataList;}
		set { DataList = value;}
	}

	public enum ScrollType {
		KeepCurrentOffset,
		KeepCurrentIndex,
		SetLast,
		SetFirst,
		SetCenter,
		MoveToFirst,
		MoveToLast,
		MoveToCenter,
		NoOperation,
	}

	/// <summary>
	/// Guards the one-time setup of the pivot and disableDragIfFits in Init.
	/// </summary>
	bool commenset;
	/// <summary>
	/// Run this after every change to Data: it refreshes count, showCount, maxOffset and the end
	/// widgets before applying scrollType.
	/// </summary>
	public void Init(ScrollType scrollType = ScrollType.KeepCurrentOffset)
	{
		if (this.scrollView == null) {
			this.Awake();
		}

		this.scrollView.DisableSpring();
		count = Data.Count;

		var sWidget = sNode.GetComponent<UIWidget>();
		sWidget.SetRect(0, 0, cellWidth, cellHight);
		var eWidget = this.eNode.GetComponent<UIWidget>();
		eWidget.SetRect(0,0,cellWidth,cellHight);

		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			sNode.localPosition = Vector3.zero;
			eNode.localPosition = Vector3.right * cellWidth * (count - 1);
			showCount = Mathf.CeilToInt((panelWidth - panel.clipSoftness.x * 2) / cellWidth);
			// With 20 items, 100-wide cells, a 600-wide panel and softness 0, this is 2000 - 600 =
			// 1400.
			maxOffset = Mathf.Max((int)(count * cellWidth - panelWidth + 2 * panel.clipSoftness.x), 0);
		} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
			sNode.localPosition = Vector3.zero;
			eNode.localPosition = Vector3.down * cellHight * (count - 1);
			showCount = Mathf.CeilToInt((panelHight - panel.clipSoftness.y * 2) / cellHight);
			maxOffset = Mathf.Max((int)(count * cellHight - panelHight + 2 * panel.clipSoftness.y), 0);
		}
		if (!commenset) {
			scrollView.disableDragIfFits = true;
			if (scrollView.movement == UIScrollView.Movement.Horizontal) {
				scrollView.contentPivot = UIWidget.Pivot.Left;
				if (grid != null)
					grid.pivot = UIWidget.Pivot.Left;
			} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
				scrollView.contentPivot = UIWidget.Pivot.Top;
				if (grid != null)
					grid.pivot = UIWidget.Pivot.Top;
			}
			commenset = true;
		}

		// With no items, a forced refresh just hides every pooled node and no scrolling is
		// attempted.
		if(Data.Count == 0)
		{
			this.RefreshView(true);
			return;
		}

		switch(scrollType)
		{
			case ScrollType.KeepCurrentOffset:
			default:
				// A negative offset, such as the one SetCenter leaves on a short list, is reset to
				// 0 through the setter, which also refreshes; otherwise the offset is kept and
				// only the nodes are rebound.
				if(ScrollOffset < 0)
					ScrollOffset = 0;
				else this.RefreshView(true);
				break;
			case ScrollType.KeepCurrentIndex:
				this.SetIndex(CurrentIndex);
				break;
			case ScrollType.SetLast:
				// SetIndex clamps count to count - 1, and maxOffset then caps the scroll so the
				// last item ends at the clip edge.
				this.SetIndex(count);
				break;
			case ScrollType.SetFirst:
				this.SetIndex(0);
				break;
			case ScrollType.SetCenter:
				this.SetCenter ();
				break;
			case ScrollType.MoveToLast:
				this.MoveToIndex(count, 8);
				break;
			case ScrollType.MoveToFirst:
				this.MoveToIndex(0, 8);
				break;
			case ScrollType.MoveToCenter:
				this.MoveToCenter(8);
				break;
			case ScrollType.NoOperation:
				break;
		}
	}


	/// <summary>
	/// Gets an item index from a node's position; horizontally, a node at x = 300 with 100-wide
	/// cells gives 3.
	/// </summary>
	public int NodeIndex(Node node)
	{
		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			return Mathf.FloorToInt(node.Trans.localPosition.x / cellWidth);
		} else  {
			return Mathf.FloorToInt(node.Trans.localPosition.y / cellHight);
		}
	}

	public void RefreshView(bool force = false)
	{
		// The whole list fits in the pool, so each item already has its own node and a refresh
		// without force has nothing to do.
		if(count <= cacheNodes.Count)
		{
			if(force)
			{
				int i = 0;
				foreach(var a in Data)
				{
					cacheNodes[i].Go.SetActive(true);
					cacheNodes[i].NodeIndex = i;
					cacheNodes[i].SetInfo(DataList[i]);
					if (scrollView.movement == UIScrollView.Movement.Horizontal) {
						cacheNodes[i].Trans.localPosition = Vector3.right * i * cellWidth;
					} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
						cacheNodes[i].Trans.localPosition = Vector3.down * i * cellHight;
					}
					i++;
				}
				for(;i < cacheNodes.Count; i++)
				{
					cacheNodes[i].Go.SetActive(false);
				}
			}
		}
		else
		{
			int index = CurrentIndex;
			int start = 0;
			// The window is pool-sized, starts one item before the first visible one and is
			// clamped to the list ends: count 20, pool 8 and index 5 give start 4, covering items
			// 4 to 11, while index 15 gives start 12, covering 12 to 19.
			if (index <= 0) {
				start = 0;
			} else if (index > count - cacheNodes.Count) {
				start = count - cacheNodes.Count;
			} else {
				start = index -1;
			}

			if(force)
			{
				for( int i = start; i < start + cacheNodes.Count; i++)
				{
					var n = i - start;
					cacheNodes[n].Go.SetActive(true);
					if (scrollView.movement == UIScrollView.Movement.Horizontal) {
					cacheNodes[n].Trans.localPosition = Vector3.right * i * cellWidth;
					} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
						cacheNodes[n].Trans.localPosition = Vector3.down  * i * cellHight;
					}
					cacheNodes[n].NodeIndex = i;
					cacheNodes[n].SetInfo(DataList[i]);
				}
			}
			else
			{
				// Indices the pool covered before this refresh, read once; window items inside
				// that range keep their node and are skipped.
				var index0 = NodeIndex(cacheNodes[0]);
				var indexn = NodeIndex(cacheNodes[cacheNodes.Count - 1]);
				for(int i = start; i < start + cacheNodes.Count; i++)
				{
					var n = i - start;
					if(i >= index0 && i <= indexn)continue;
					Node nFirst = cacheNodes[0];
					Node nLast = cacheNodes[cacheNodes.Count - 1];
					Node node = null;
					// Scrolling back moves the last node to slot n and rebinds it, keeping the
					// pool in index order; moving from 4–11 to 2–9 reuses the nodes for 11 and 10
					// as items 2 and 3.
					if(i < index0)
					{
						cacheNodes.Remove(nLast);
						cacheNodes.Insert(n, nLast);
						node = nLast;
					}
					else if(i > indexn)
					{
						// Scrolling forward moves the first node to the end; moving from 4–11 to
						// 6–13 reuses the nodes for 4 and 5 as items 12 and 13.
						cacheNodes.Remove(nFirst);
						cacheNodes.Add(nFirst);
						node = nFirst;
					}
					node.Go.SetActive(true);
					if (scrollView.movement == UIScrollView.Movement.Horizontal) {
						node.Trans.localPosition =  Vector3.right * i * cellWidth;
					} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
						node.Trans.localPosition = Vector3.down  * i * cellHight;
					}
					node.NodeIndex = i;
					node.SetInfo(DataList[i]);

				}
			}
		}
	}

	/// <summary>
	/// Scrolled distance in pixels from the start of the list; vertical clip offsets grow negative
	/// as the list moves up, hence the sign flip.
	/// </summary>
	public float ScrollOffset 
	{ 
		get { 
			if(scrollView.movement == UIScrollView.Movement.Horizontal)
			{
				return panel.clipOffset.x;
			}
			return -panel.clipOffset.y;
		}
		set
		{
			var offset = value;
			Debug.Log("offset:" + offset);
			this.scrollView.DisableSpring();
			// Resetting to the start before a relative move makes the value absolute, and the
			// forced refresh rebinds every node because the index may jump.
			this.scrollView.ResetPosition();
			if (scrollView.movement == UIScrollView.Movement.Horizontal) {
				this.scrollView.MoveRelative(new Vector3(-offset, 0,0));
			} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
				this.scrollView.MoveRelative(new Vector3(0, offset, 0));
			}
			this.RefreshView(true);
		}
	}

	// 居中显示
	public void SetCenter()
	{
		if(Data.Count == 0)return;

		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			// This is negative when the list is shorter than the view: 4 items of width 100 in a
			// 600 panel give 200 - 300 = -100, which centres them.
			ScrollOffset = Data.Count * cellWidth /2  - (panelWidth / 2 - panel.clipSoftness.x);
		} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
			ScrollOffset = Data.Count * cellHight /2  - (panelHight / 2 - panel.clipSoftness.y);
		}
	}
	
	public void SetScrollOffset (float offset , bool force = false)
	{
		// Without force the offset stays within 0 to maxOffset; with force a negative offset such
		// as SetCenter's can be applied.
		if(!force)offset = Mathf.Clamp(offset,0,maxOffset);
		ScrollOffset = offset;
	}

	public void SetIndex(int index)
	{
		// Offsets are capped at maxOffset, so with 20 items and maxOffset 1400, index 19 scrolls
		// only to 1400 and shows items 14 to 19.
		index = Mathf.Clamp(index,0,count - 1);
		scrollView.DisableSpring();
		scrollView.ResetPosition();
		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			var offset = (int)Mathf.Min(cellWidth * index, maxOffset);
			this.scrollView.MoveRelative(new Vector3(-offset, 0,0));
		} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
			var offset = (int)Mathf.Min(cellHight * index, maxOffset);
			Debug.Log(">>>>>>>>>>>>>>>:offset" + offset);
			this.scrollView.MoveRelative(new Vector3(0, offset, 0));
		}
		this.RefreshView(true);
	}
	
	public int CurrentIndex
	{
		get {
			if (scrollView.movement == UIScrollView.Movement.Horizontal) {
				// Rounds to the nearest cell: an offset of 260 with 100-wide cells gives 3.
				return Mathf.RoundToInt((panel.clipOffset.x) / cellWidth);
			}
			return Mathf.RoundToInt((-panel.clipOffset.y) / cellHight);
		}
	}


    public void MoveToCenter(float strength = 8f) {
        // The forced refresh comes first so the nodes match the current offset before the spring
        // starts.
        this.RefreshView(true);
        if (Data.Count == 0) return;
        if (scrollView.movement == UIScrollView.Movement.Horizontal) {
            var offset = (int)(Data.Count * cellWidth / 2 - (panelWidth / 2 - panel.clipSoftness.x));
            // SpringPanel targets the panel position, which is the negated offset horizontally and
            // the positive offset vertically.
            SpringPanel.Begin(panel.gameObject, new Vector3(-offset, 0, 0), strength);
        } else if (scrollView.movement == UIScrollView.Movement.Vertical) {
            var offset = (int)(Data.Count * cellHight / 2 - (panelHight / 2 - panel.clipSoftness.y));
            SpringPanel.Begin(panel.gameObject, new Vector3(0, offset, 0), strength);
        }

    }

	public void MoveToIndex(int index, float strength = 8f)
	{
		
		this.RefreshView(true);
		if(Data.Count == 0)return;
		index = Mathf.Clamp(index,0,count - 1);
		scrollView.DisableSpring();
		// Lets Update rebind nodes while the spring moves the panel.
		autoDragging = true;
        // The spring is started from a zero-delay TimerMgr callback rather than directly; index
        // and strength are captured by the closure.
        Single<GameCore.TimerMgr>.Instance.Wait(0, delegate() {
            if (scrollView.movement == UIScrollView.Movement.Horizontal) {
                var offset = (int)Mathf.Min(cellWidth * index, maxOffset);
                SpringPanel.Begin(panel.gameObject, new Vector3(-offset, 0, 0), strength);
            } else if (scrollView.movement == UIScrollView.Movement.Vertical) {
                var offset = (int)Mathf.Min(cellHight * index, maxOffset);
                SpringPanel.Begin(panel.gameObject, new Vector3(0, offset, 0), strength);
            }
        });
	}
	/// <summary>
	/// 检测是否是第一个
	/// </summary>
	/// <value><c>true</c> if this instance is first one; otherwise, <c>false</c>.</value>
	public bool isFirstOne
	{
		get {
			if(CurrentIndex <= 0)
				return true;
			return false;
		}
	}
	
	/// <summary>
	/// 检测是否是最后一个
	/// </summary>
	/// <value><c>true</c> if this instance is last one; otherwise, <c>false</c>.</value>
	public bool isLastOne
	{
		get {
			// Marks the last scroll step: with count 20 and showCount 6, index 14 or above counts
			// as last.
			if(Data.Count == 0 || CurrentIndex >= count - showCount)
				return true;
			return false;
		}
	}
	
	/// <summary>
	/// 当前显示是否需要滚动
	/// </summary>
	/// <value><c>true</c> if need scroll; otherwise, <c>false</c>.</value>
	public bool needScroll
	{
		get {
			return count > showCount;
		}
	}

    /// <summary>
    /// Springs one cell back toward an absolute target computed from the decremented index, then
    /// rebinds without force, recycling only the nodes that leave the window.
    /// </summary>
    public void MoveLeft() {
        curIndex = CurrentIndex;
        if (curIndex <= 0) return;
        curIndex--;
        if (scrollView.movement == UIScrollView.Movement.Horizontal) {
            SpringPanel.Begin(panel.gameObject, new Vector3(-cellWidth, 0, 0) * curIndex, 8);
        } else if (scrollView.movement == UIScrollView.Movement.Vertical) {
            SpringPanel.Begin(panel.gameObject, new Vector3(0, cellHight, 0) * curIndex, 8);
        }
        RefreshView();
    }
	
	public void MoveRight()
	{
		curIndex = CurrentIndex;
		// Stops at count - showCount, the same bound isLastOne uses.
		if (curIndex >= count - showCount)
			return;
		curIndex ++;
		
		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			SpringPanel.Begin(panel.gameObject, new Vector3(-cellWidth, 0, 0) * curIndex, 8);
		} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
			SpringPanel.Begin(panel.gameObject, new Vector3(0, cellHight, 0) * curIndex, 8);
		}
		RefreshView();
	}

	/// <summary>
	/// Jumps at once by step cells toward the start, with no spring and no clamp; SetRight does the
	/// same toward the end.
	/// </summary>
	public void SetLeft(int step = 1)
	{
		
		scrollView.DisableSpring();
		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			scrollView.MoveRelative(new Vector3(cellWidth * step, 0, 0));
		} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
			scrollView.MoveRelative(new Vector3(0, -cellHight * step, 0));
		}
		RefreshView();
	}
	
	public void SetRight(int step = 1)
	{
		scrollView.DisableSpring();
		if (scrollView.movement == UIScrollView.Movement.Horizontal) {
			scrollView.MoveRelative(new Vector3(-cellWidth * step, 0, 0));
		} else if (scrollView.movement == UIScrollView.Movement.Vertical) {
			scrollView.MoveRelative(new Vector3(0, cellHight * step, 0));
		}
		RefreshView();
	}


}
