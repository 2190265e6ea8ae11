/*
 * Builds a hexagonal board of coloured tiles from a layout loaded by SaveLayout and places one
 * ColorList prefab per cell. It turns the ring of six tiles around a tapped cell left or right, or
 * swaps each tile across the centre. Cells are kept in sixangleArray and read as this[i][j]; each
 * Row has colLen + rowLen/2 slots, and only the part shaped like a hexagon is filled. A turn first
 * rewrites the array to its final layout, and then a coroutine slides the tile objects into place;
 * while it runs, curIE is set and new turns and undo are refused. A cell on the border, or one
 * with a missing neighbour, gets a short bounce instead, which is not recorded. Each real turn is
 * added to steps so undo can play its inverse.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[RequireComponent(typeof(ColorList))]

public class Sixangles : MonoBehaviour
{
    /// <summary>
    /// Caps the time step taken from one frame, so a slow frame moves an animation forward by at
    /// most 0.05 s.
    /// </summary>
    const float maxDeltaTime = 0.05f;
    public Row[] sixangleArray;
    /// <summary>
    /// Horizontal spacing between neighbouring cells; yDis sets the step from row to row, and the
    /// vertical part of that step is scaled by √3/2.
    /// </summary>
    public float xDis = 100;
    public float yDis = 100;
    /// <summary>
    /// rowLen/2 is integer division everywhere it appears.
    /// </summary>
    public int rowLen = 7;
    public int colLen = 4;
    public float rotateSpeed = 3.0f;
    [HideInInspector]
    public ColorList colorList;
    public string txtName;
    public ButtonListening.ListenEvent listenEvent;
    public bool isHide;
    /// <summary>
    /// Undo history, with the last entry undone first; cleared whenever a new board or colour
    /// layout is loaded.
    /// </summary>
    private List<OneStep> steps = new List<OneStep>();
    /// <summary>
    /// The turn or bounce coroutine that is running; null means idle, which IsFinishRotate and
    /// every new turn check.
    /// </summary>
    private Coroutine curIE;
    /// <summary>
    /// curI, curJ and curRS carry the tapped cell and its direction to the rotating coroutine and
    /// to initMO.
    /// </summary>
    private int curI;
    private int curJ;
    private RotateStyle curRS;
    /// <summary>
    /// Six reusable movers, one for each ring position, filled again by initMO on every turn.
    /// </summary>
    private MovingObj[] mo;
    private RotateEffect rotateEffect;
    /// <summary>
    /// True only when no turn or bounce coroutine is running.
    /// </summary>
    public bool IsFinishRotate
    {
        get
        {
            return curIE == null;
        }
    }

    /// <summary>
    /// Row access; this[i][j] combines it with the Row indexer.
    /// </summary>
    public Row this[int index]
    {
        get
        {
            return sixangleArray[index];
        }
        set
        {
            sixangleArray[index] = value;
        }
    }
    // Use this for initialization
    private void Start()
    {
        // rotateEffect can be absent and is checked for null before use; RequireComponent makes
        // sure ColorList is present.
        rotateEffect = GetComponent<RotateEffect>();
        colorList = GetComponent<ColorList>();
        
        // The mover pool is created before the isHide return, so a hidden board that is later
        // started with startFunc can still turn.
        mo = new MovingObj[6];
        for (int i = 0;i < 6; i++)
        {
            mo[i] = new MovingObj();
        }
        if (isHide)
        {
            return;
        }
        startFunc();
    }
    //没有color 
    public void startFunc()
    {
        SaveLayout.loadToSixangles(this, txtName);
        // A layout that is missing, or whose row count differs from rowLen, is replaced by a blank
        // board with default colours.
        if (sixangleArray == null || sixangleArray.Length <= 0 || sixangleArray.Length != rowLen)
        {
            sixangleArray = new Row[rowLen];
            for (int i = 0; i < rowLen; i++)
            {
                sixangleArray[i] = new Row();
                sixangleArray[i].oneRow = new Sixangle[colLen + rowLen / 2];
                for (int j = 0; j < colLen + rowLen / 2; j++)
                {
                    this[i][j] = new Sixangle();
                }
            }
        }
        // The scale is reset before tiles are placed so their world offsets become their local
        // offsets under this parent. The 7/rowLen scale applied afterwards makes, for example, a
        // 5-row board 1.4 times larger so it fills the space of a 7-row board.
        transform.localScale = new Vector3(1, 1, 1);
        instArray();
        if (rowLen != 7)
        {
            transform.localScale = new Vector3(7.0f / rowLen, 7.0f / rowLen, 1);

        }
        // A freshly loaded board has no history to undo, and no turn of the old tiles goes on.
        steps.Clear();
        if (curIE != null)
        {
            StopCoroutine(curIE);
            curIE = null;
        }
    }

    public void newArrayByRC(int r, int c)
    {
        // Only the data grid is rebuilt here; no tile objects are created or destroyed.
        rowLen = r;
        colLen = c;
        sixangleArray = new Row[rowLen];
        for (int i = 0; i < rowLen; i++)
        {
            sixangleArray[i] = new Row();
            sixangleArray[i].oneRow = new Sixangle[colLen + rowLen / 2];
            for (int j = 0; j < colLen + rowLen / 2; j++)
            {
                this[i][j] = new Sixangle();
            }
        }
    }

    public void restart()
    {
        destroyAllObj();
        startFunc();
    }
    public void restart(string tName)
    {
        destroyAllObj();
        txtName = tName;
        startFunc();
    }
    //读取颜色专用
    public void restart_changeColor(string tName)
    {
        txtName = tName;
        // The new name is kept even when the asset is missing and the method returns early.
        TextAsset ta = Resources.Load(SaveLayout.directory + txtName) as TextAsset;
        if (ta == null)
        {
            return;
        }
        // While a turn or bounce is moving, the tiles are rebuilt in their places instead.
        if (!IsFinishRotate)
        {
            restart(txtName);
            return;
        }
        // With no animation running, colours change in place on the existing grid and the undo
        // history is dropped.
        SaveLayout.changeSixanglesByS(this, ta);
        steps.Clear();
    }

    private void instArray()
    {
        int i;
        // Walks the cells of the hexagon. With rowLen 7 and colLen 4, columns j = 0..2 take i from
        // 0 to 3+j, and j = 3..6 take i from j−3 to 6. That gives 4, 5, 6, 7, 6, 5 and 4 cells, 37
        // in all.
        for (int j = 0; j < rowLen / 2; j++)
        {
            for (i = 0; i < colLen + j; i++)
            {
                // The prefab is chosen by the cell's colour and placed at its layout position,
                // then parented to this board.
                GameObject go = colorList[this[i][j].color];
                this[i][j].obj = Instantiate(go, transform.position + getInstPosition(i, j), go.transform.rotation);
                this[i][j].obj.transform.SetParent(gameObject.transform);
                setButtonListen(i, j);
            }
        }
        for (int j = rowLen / 2; j < rowLen; j++)
        {
            i = j - rowLen / 2;
            for (; i < colLen + rowLen / 2; i++)
            {
                GameObject go = colorList[this[i][j].color];
                this[i][j].obj = Instantiate(go, transform.position + getInstPosition(i, j), go.transform.rotation);
                this[i][j].obj.transform.SetParent(gameObject.transform);
                setButtonListen(i, j);
            }
        }
    }
    //仅用于颜色更改
	private void instArray_noListen ()
	{
		// Uses the same cells and positions as instArray but attaches no ButtonListening.
		int i;
		for (int j = 0; j < rowLen / 2; j++) {
			for (i = 0; i < colLen + j; i++) {
				GameObject go = colorList [this [i][j].color];
				this [i][j].obj = Instantiate (go, transform.position + getInstPosition (i, j), go.transform.rotation);
                this[i][j].obj.transform.SetParent(gameObject.transform);
			}
		}
		for (int j = rowLen / 2; j < rowLen; j++) {
			i = j - rowLen / 2;
			for (; i < colLen + rowLen / 2; i++) {
				GameObject go = colorList [this [i][j].color];
				this [i][j].obj = Instantiate (go, transform.position + getInstPosition (i, j), go.transform.rotation);
                this[i][j].obj.transform.SetParent(gameObject.transform);
			}
		}
	}

    private void destroyAllObj()
    {
        // Visits the same cells as instArray. Destroy takes effect at the end of the frame, and
        // each cell keeps its obj reference until startFunc places new tiles.
        int i;
        for (int j = 0; j < rowLen / 2; j++)
        {
            for (i = 0; i < colLen + j; i++)
            {
                Destroy(this[i][j].obj);
            }
        }
        for (int j = rowLen / 2; j < rowLen; j++)
        {
            i = j - rowLen / 2;
            for (; i < colLen + rowLen / 2; i++)
            {
                Destroy(this[i][j].obj);
            }
        }
    }


    private Vector3 getInstPosition(int i, int j)
    {

        // Worked example with xDis = yDis = 100, rowLen 7 and colLen 4: centerAdd is (−150,
        // 259.8). Cell (3,3) gives (150, −259.8) before the shift and lands at (0,0), so the
        // middle cell sits on the board's own position. Each step in i moves a tile down by
        // yDis·√3/2 and left by yDis/2.
        Vector3 centerAdd = new Vector3(-(xDis * (colLen - 1)) / 2, (yDis * 0.8660254f * (rowLen - 1)) / 2, 0);
        Vector3 mazePo = new Vector3(
                    xDis * j - yDis * i / 2,
                    -yDis * i * 0.8660254f,
                    0);
        return mazePo + centerAdd;
    }
    public virtual void setButtonListen(int i, int j)
    {
        // Virtual so a subclass can attach a different listener; ButtonListening receives this
        // board, the cell indices and listenEvent.
        ButtonListening.setData(this[i][j].obj, this, i, j, listenEvent);
    }
    //旋转
    public void rotateSA(int i, int j, RotateStyle rs, bool isUndo = false)
    {
        if (rs == RotateStyle.NOTHING)
        {
            return;
        }
        // The border tests come first so the neighbour lookups after them never index outside the
        // array. The six neighbours are (i±1, j), (i, j±1), (i−1, j−1) and (i+1, j+1).
        if (i == 0
            || i == rowLen - 1
            || j == 0
            || j == (colLen + rowLen / 2 - 1)
            || this[i - 1][j].obj == null
            || this[i + 1][j].obj == null
            || this[i][j - 1].obj == null
            || this[i][j + 1].obj == null
            || this[i - 1][j - 1].obj == null
            || this[i + 1][j + 1].obj == null
            )
        {
            // Such cells get the TryMoving bounce, only when idle, and nothing is added to the
            // undo history.
            if (curIE == null)
            { 
            	curIE = StartCoroutine (TryMoving (i, j, rs));
            }
            return;
        }
        //没有协程在执行时
        if (curIE == null)
        {
            // A tap while a turn or bounce is running is dropped, not queued. Otherwise the cell
            // and direction are stored for initMO.
            curI = i;
            curJ = j;
            curRS = rs;
            curIE = StartCoroutine(rotating());

            if (rotateEffect != null)
            {
                rotateEffect.createRotateEffect(this[i][j].obj.transform, rs);
            }

            // Undo passes isUndo so its inverse turn is not added back to the history.
            if (!isUndo)
            {
                steps.Add(new OneStep(i, j, rs));
            }
        }

    }

    public void rotateSA(GameObject buttonObj, RotateStyle rs)
    {
        // Finds the cell that holds the tapped object by reference, walking the same cells as
        // instArray; an object that is not on the board does nothing.
        int i;
        for (int j = 0; j < rowLen / 2; j++)
        {
            for (i = 0; i < colLen + j; i++)
            {
                if (this[i][j].obj == buttonObj)
                {
                    rotateSA(i, j, rs);
                    return;
                }
            }
        }
        for (int j = rowLen / 2; j < rowLen; j++)
        {
            i = j - rowLen / 2;
            for (; i < colLen + rowLen / 2; i++)
            {
                if (this[i][j].obj == buttonObj)
                {
                    rotateSA(i, j, rs);
                    return;
                }
            }
        }
    }


    private IEnumerator rotating()
    {
        // initMO must run first: it reads the old cells and their current object positions before
        // changeIJ_afterRotate rewrites the array to the turned layout.
        initMO();
        changeIJ_afterRotate();
        float rotatePercent = 0;
        float timer = 0;
        while (rotatePercent < 1)
        {
            // Eases out. With rotateSpeed 3 the turn ends when timer reaches 1/3 s, and at timer
            // 1/12 s the tiles are already halfway, since sqrt(0.25) is 0.5.
            timer += Mathf.Min(Time.deltaTime, maxDeltaTime);
            rotatePercent = Mathf.Sqrt(timer * rotateSpeed);
            if (rotatePercent >= 1)
            {
                rotatePercent = 1;
            }
            for (int i = 0; i < 6; i++)
            {
                // Each tile slides along a straight line from its old place to the neighbouring
                // slot, not along an arc.
                mo[i].obj.transform.position = (mo[i].targetPos - mo[i].regionPos) * rotatePercent + mo[i].regionPos;
            }
            yield return null;
        }
        // Clearing curIE marks the board idle for the next turn or undo.
        curIE = null;
        yield return null;
    }


    void initMO()
    {
        // Every case walks the ring starting from offset (−1,−1); each ref call moves diffI and
        // diffJ on to the next neighbour, and six steps return to the start.
        int diffI, diffJ;
        switch (curRS)
        {
            case RotateStyle.RIGHT:
                diffI = -1;
                diffJ = -1;
                for (int i = 0; i < 6; i++)
                {
                    mo[i].i = curI + diffI;
                    mo[i].j = curJ + diffJ;
                    // The cell that will move into this slot is the one before it in the getRight
                    // cycle, found with a getLeft step that does not change the offset; the tile's
                    // target is the next slot.
                    mo[i].preSixangle = getLeft(diffI, diffJ, curI, curJ);
                    mo[i].ThisSixangle = this[curI + diffI][curJ + diffJ];
                    mo[i].TargetSixangle = getRight(ref diffI, ref diffJ, curI, curJ);
                    
                }
                break;
            case RotateStyle.LEFT:
                diffI = -1;
                diffJ = -1;
                for (int i = 0; i < 6; i++)
                {
                    mo[i].i = curI + diffI;
                    mo[i].j = curJ + diffJ;
                    // LEFT mirrors RIGHT with the two cycles swapped.
                    mo[i].preSixangle = getRight(diffI, diffJ, curI, curJ);
                    mo[i].ThisSixangle = this[curI + diffI][curJ + diffJ];
                    mo[i].TargetSixangle = getLeft(ref diffI, ref diffJ, curI, curJ);
                    
                }
                break;
            case RotateStyle.OPPOSITE:
                diffI = -1;
                diffJ = -1;

                for (int i = 0; i < 6; i++)
                {
                    mo[i].i = curI + diffI;
                    mo[i].j = curJ + diffJ;
                    mo[i].ThisSixangle = this[curI + diffI][curJ + diffJ];
                    mo[i].TargetSixangle = getOpposite(ref diffI, ref diffJ, curI, curJ);
                    // Each tile swaps with the cell across the centre, so the incoming cell and
                    // the target are the same opposite cell.
                    mo[i].preSixangle = mo[i].TargetSixangle;
                }
                break;
            default:
                
                break;
        }


    }

    void changeIJ_afterRotate()
    {
        // initMO captured all six incoming cells before any write, so overwriting slots here
        // cannot feed an already moved cell back in.
        for (int i = 0; i < 6; i++)
        {
            this[mo[i].i][mo[i].j] = mo[i].preSixangle;
        }
    }

    Sixangle getRight(ref int diffI, ref int diffJ, int centerI,int centerJ)
    {
        // Moves the offset (dI, dJ) to (dJ, dJ−dI): (−1,−1) → (−1,0) → (0,1) → (1,1) → (1,0) →
        // (0,−1) → (−1,−1), then returns the cell at the new offset.
        int temp = diffJ;
        diffJ = diffJ - diffI;
        diffI = temp;
        return this[centerI + diffI][centerJ + diffJ];
    }
    Sixangle getLeft(ref int diffI, ref int diffJ, int centerI, int centerJ)
    {
        // Moves (dI, dJ) to (dI−dJ, dI), the reverse order: (−1,−1) → (0,−1) → (1,0) → (1,1) →
        // (0,1) → (−1,0).
        int temp = diffI;
        diffI = diffI - diffJ;
        diffJ = temp;
        return this[centerI + diffI][centerJ + diffJ];
    }
    Sixangle getOpposite(ref int diffI, ref int diffJ, int centerI, int centerJ)
    {
        // Returns the cell mirrored through the centre at the old offset, then moves the offset on
        // by the getRight step.
        Sixangle st = this[centerI - diffI][centerJ - diffJ];
        int temp = diffJ;
        diffJ = diffJ - diffI;
        diffI = temp;
        return st;
    }
    /// <summary>
    /// These overloads with value parameters find the same cells without moving the caller's
    /// offset; C# picks them when a call has no ref.
    /// </summary>
    Sixangle getRight(int diffI, int diffJ, int centerI, int centerJ)
    {
        int temp = diffJ;
        diffJ -= diffI;
        diffI = temp;
        return this[centerI + diffI][centerJ + diffJ];
    }
    Sixangle getLeft(int diffI, int diffJ, int centerI, int centerJ)
    {
        int temp = diffI;
        diffI -= diffJ;
        diffJ = temp;
        return this[centerI + diffI][centerJ + diffJ];
    }
    Sixangle getOpposite(int diffI, int diffJ, int centerI, int centerJ)
    {
        Sixangle st = this[centerI - diffI][centerJ - diffJ];
        int temp = diffJ;
        diffJ -= diffI;
        diffI = temp;
        return st;
    }
    public int StepsNum
    {
        get
        {
            return steps.Count;
        }
    }

    public void undo()
    {
        // A turn that is still animating, or an empty history, gives only the button sound.
        if (curIE != null || steps.Count <= 0)
        {
            AudioData.playAudio("Button");
            return;
        }
        OneStep os = steps[steps.Count - 1];
        // Plays the inverse turn on the same cell and then removes the entry; Remove finds this
        // exact object by reference.
        rotateSA(os.iSave, os.jSave, getOppositeStyle(os.rotateStyle), true);
        steps.Remove(os);
        AudioData.playAudio("Undo");
    }
    private RotateStyle getOppositeStyle(RotateStyle regionStyle)
    {
        if (regionStyle == RotateStyle.RIGHT)
        {
            return RotateStyle.LEFT;
        }
        if (regionStyle == RotateStyle.LEFT)
        {
            return RotateStyle.RIGHT;
        }
        // OPPOSITE is its own inverse, since swapping across the centre twice restores the ring;
        // NOTHING comes back unchanged and rotateSA ignores it.
        return regionStyle;
    }
    public void clearSteps()
    {
        steps.Clear();
    }

	private IEnumerator TryMoving(int cI,int cJ,RotateStyle rs)
	{
		// A bounce gathers every in-bounds neighbour that has a tile, so unlike a turn it also
		// works at the edge of the board.
		Transform cTr = this [cI] [cJ].obj.transform;

        List<MovingObj> mos = new List<MovingObj>();
        GetObj(cI-1,cJ-1,mos);
        GetObj(cI-1,cJ,mos);
        GetObj(cI,cJ-1,mos);
        GetObj(cI,cJ+1,mos);
        GetObj(cI + 1, cJ, mos);
        GetObj(cI + 1, cJ + 1, mos);

        foreach(var o in mos)
        {
            o.regionPos = o.obj.transform.position;
            Vector3 toCenter = cTr.position - o.obj.transform.position;
            Vector2 toCenter2 = GetTargetPos(new Vector2(toCenter.x, toCenter.y), rs);
            o.targetPos = o.obj.transform.position + new Vector3(toCenter2.x, toCenter2.y);
        }
        int len = mos.Count;

        float rotatePercent = 0;
		while (rotatePercent < 1)
        {            
			// Progress grows linearly, so a bounce lasts 1/rotateSpeed seconds, about 0.33 s at
			// the default speed of 3.
			rotatePercent += rotateSpeed * (Time.deltaTime <= maxDeltaTime ? 
				Time.deltaTime : maxDeltaTime);
            if (rotatePercent >= 1)
            {
                rotatePercent = 1;
            }
            for (int i = 0; i < len; i++)
            {
                // 0.5 − |p − 0.5| rises from 0 to 0.5 at the midpoint and falls back to 0, so each
                // tile moves out by half its offset and returns to where it started.
                mos[i].obj.transform.position = (mos[i].targetPos - mos[i].regionPos) * (0.5f - Mathf.Abs(rotatePercent - 0.5f)) + mos[i].regionPos;
            }
            yield return null;
        }
        curIE = null;
        yield return null;
	}
    bool GetObj(int i,int j,List<MovingObj> mos)
    {
        // Cells out of range, or with no tile object, are skipped and report false.
        if (i < 0 || i > rowLen - 1 || j < 0 || j > (colLen + rowLen / 2 - 1))
        {
            return false;
        }
        GameObject go = this[i][j].obj;
        if (go != null)
        {
            MovingObj m = new MovingObj();
            m.obj = go;
            mos.Add(m);
            return true;
        }
        return false;
    }

    Vector2 GetTargetPos(Vector2 toCenter,RotateStyle rs)
    {
        Vector2 matrixV2;
        Vector2 resultV2 = Vector2.zero ;
        switch (rs)
        {
            case RotateStyle.LEFT:
                // For LEFT the result is (d + √3·(d.y, −d.x)) / 4, which is half the straight-line
                // move of a 60° turn about the centre. For example, d = (100, 0) gives (25,
                // −43.3). RIGHT flips the sign of the √3 term, and OPPOSITE moves halfway toward
                // the centre.
                matrixV2 = new Vector2(toCenter.y, -toCenter.x);
                matrixV2 *= 1.732f;
                resultV2 = matrixV2 + toCenter;
                resultV2 /= 4;
                break;
            case RotateStyle.OPPOSITE:
                resultV2 = toCenter / 2;
                break;
            case RotateStyle.RIGHT:
                matrixV2 = new Vector2(-toCenter.y, toCenter.x);
                matrixV2 *= 1.732f;
                resultV2 = matrixV2 + toCenter;
                resultV2 /= 4;
                break;
            default:
                // NOTHING gives a zero offset, so the tiles stay where they are.
                break;
        }
        return resultV2;
    }

    #region 将一个Sixangles物件转换成一个string类型，用于存档更改记录
    /// <summary>
    /// 将一个Sixangles物件转换成一个string类型，用于存档更改记录
    /// </summary>
    /// <returns>The to string.</returns>
    public override string ToString()
    {
        return SaveLayout.sixangle_2_string(this);
    }
    #endregion


    #region 两个数组
    [Serializable]
    public class Sixangle
    {
        /// <summary>
        /// The tile object shown for this cell; stays null for slots that instArray never fills.
        /// </summary>
        public GameObject obj;

        public ColorList.ColorStyle ColorObj
        {
            get
            {
                return color;
            }
            set
            {
                // Setting the same colour does nothing. A new colour replaces the tile object with
                // a fresh prefab at the same position. If the old tile has a ButtonListening, its
                // board, row and column are reused; otherwise the board is found through the
                // parent objects.
                if (color != value)
                {
                    color = value;
                    if (obj != null)
                    {
                        ButtonListening bl = obj.GetComponent<ButtonListening>();
                        if (bl != null)
                        {
                            Sixangles tempSa = bl.sa;

                            GameObject newGo = tempSa.colorList[color];
                            GameObject go = Instantiate(newGo, obj.transform.position, newGo.transform.rotation);
                            ButtonListening.setData(go, tempSa, bl.row, bl.col, tempSa.listenEvent);
                            go.transform.SetParent(tempSa.gameObject.transform);
                            go.transform.localScale = new Vector3(1, 1, 1);

                            Destroy(obj);
                            obj = go;
                        }
                        else
                        {
                            Sixangles tempSa = obj.GetComponentInParent<Sixangles>();
                            GameObject newGo = tempSa.colorList[color];
                            GameObject go = Instantiate(newGo, obj.transform.position, newGo.transform.rotation);
                            go.transform.SetParent(tempSa.gameObject.transform);
                            go.transform.localScale = new Vector3(1, 1, 1);
                            Destroy(obj);
                            obj = go;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writing this field directly changes the stored colour without replacing the tile object;
        /// ColorObj does both.
        /// </summary>
        public ColorList.ColorStyle color;
    }

    [Serializable]
    public class Row
    {
        /// <summary>
        /// Wrapping each row in a class lets Unity serialize the grid, because Unity does not
        /// serialize jagged arrays directly.
        /// </summary>
        public Sixangle[] oneRow;
        public Sixangle this[int index]
        {
            get
            {
                return oneRow[index];
            }
            set
            {
                oneRow[index] = value;
            }
        }
    }
    #endregion


    #region 两个小类
    /// <summary>
    /// NOTHING makes rotateSA return at once.
    /// </summary>
    public enum RotateStyle { RIGHT, LEFT, OPPOSITE, NOTHING };

	class MovingObj
	{
		public GameObject obj;
		private Sixangle thisSixangle;
		private Sixangle targetSixangle;
        public Sixangle preSixangle;
        public int i;
        public int j;
		public Vector3 regionPos;
		public Vector3 targetPos; 

		/// <summary>
		/// The setters copy the object and its current position when they are assigned, so they
		/// must be set before the tiles move; both cells need a non-null obj.
		/// </summary>
		public Sixangle ThisSixangle {
			get {
				return thisSixangle;
			}
			set {
				thisSixangle = value;
				obj = thisSixangle.obj;
				regionPos = obj.transform.position;
			}
		}

		public Sixangle TargetSixangle {
			get {
				return targetSixangle;
			}
			set {
				targetSixangle = value;
				targetPos = targetSixangle.obj.transform.position;
			}
		}
	}

    /// <summary>
    /// One recorded turn: the centre cell and its direction, which is enough for undo to play the
    /// inverse.
    /// </summary>
    class OneStep
    {
        public int iSave;
        public int jSave;
        public RotateStyle rotateStyle;
        public OneStep(int i, int j, RotateStyle rStyle)
        {
            iSave = i;
            jSave = j;
            rotateStyle = rStyle;
        }

    }

    #endregion
}
