/*
 * Holds one road cell's layout data: its list index, group membership, direction, alignment, the
 * resource table's standard size and the requested size. The constructor looks up the resource
 * size, fills in any size left at -1, and maps the length and width scales onto world Z and X by
 * direction. The world position is set later through SetPositon. OriginMapGrid and FinalMapGrid
 * are fixed variants used for the start and the finish.
 */
using UnityEngine;

public class MapGrid {
    //-------------------
    public int index = 0;
    public int gridId = 0; // config id
    //--------------------
    public int groupIndex = 0;
    public readonly int groupId = 0;
    public readonly int groupInnerIndex = 0;
    public E_MapGridDir dir = 0;
    public E_MapGridAligne aligne = 0;
    //--------------------
    public int resId = 0;
    public string name = "";
    public float width = 0;
    public float height = 0;
    public float length = 0;
    public float standLength = 0;
    public float standWidth = 0;
    public float scaleLength = 1;
    public float scaleWidth = 1;
    public float scaleX = 1; // 只用于x/z 缩放
    public float scaleZ = 1; // 只用于x/z 缩放
    public float liftHeight = 0;
    public string RoadTexture = "";
    public UnityEngine.Transform roadTrans = null;

    public MapGrid(int index, int gridId, int groupIndex, int groupId, int groupInnerIndex, int resId, E_MapGridDir dir, float width, float length = -1, float height = 0, E_MapGridAligne aligne = E_MapGridAligne.Left, float liftHeight = 0.0f) {
        this.index = index;
        this.gridId = gridId;
        this.groupIndex = groupIndex;
        this.groupId = groupId;
        this.groupInnerIndex = groupInnerIndex;
        this.dir = dir;
        this.aligne = aligne;
        this.resId = resId;

        GridResDesc resDesc = Game.TableMgr.GetInstance().GetGridResDesc(this.resId);
        this.name = resDesc.name;
        this.standLength = resDesc.length;
        this.standWidth = resDesc.width;

        // A length or width of -1 means the resource table's size is used.
        this.length = (length != -1 ? length : this.standLength);
        this.width = (width != -1 ? width : this.standWidth);

        // Example: standLength 10 and length 25 give scaleLength 2.5. That scale goes to scaleZ
        // for Forward grids and to scaleX otherwise, and width is mapped to the other axis.
        this.scaleLength = this.length / standLength;
        this.scaleWidth = this.width / standWidth;

        if (this.dir == E_MapGridDir.Forward) {
            this.scaleZ = this.scaleLength;
            this.scaleX = this.scaleWidth;
        }
        else {
            this.scaleX = this.scaleLength;
            this.scaleZ = this.scaleWidth;
        }

        // A height of -1 is stored as 0.
        this.height = (height == -1 ? 0 : height);

        this.liftHeight = liftHeight;
    }

    private Vector3 _position = new Vector3();

    public void SetPositon(float x, float z, float height = -1) {
        this._position.x = x;
        this._position.z = z;
        this._position.y = (this.height == -1 ? height : this.height);

    }
    public float GetPosX() { return _position.x; }
    public float GetPosZ() { return _position.z; }
    public Vector3 position() { return this._position; }
}

public class OriginMapGrid : MapGrid {
    public OriginMapGrid(E_MapGridDir dir)
        : base(0, 0, 0, 0, 0, 0, dir, 0, 0, 0, E_MapGridAligne.Left, 0.0f) { }
}

public class FinalMapGrid : MapGrid {
    /// <summary>
    /// Uses groupIndex 10000 and the previous grid's direction, so the creators' start-group
    /// filters skip it only when _startGroup is above 10000.
    /// </summary>
    public FinalMapGrid(MapGrid last, float width, float length)
        : base(0, 0, 10000, 0, 0, 0, last.dir, width, length, 0, E_MapGridAligne.Left, 0.0f) { }
}
