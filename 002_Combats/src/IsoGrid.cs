/*
 * Lays out a grid of diamond-shaped isometric cells and turns touches on it into tile coordinates.
 * Awake builds the corner offsets and places one IsoCell per grid coordinate at its isometric
 * position. Start passes those cells to the child IsoMesh, whose collider is what the touch
 * raycasts hit. Each hit is converted back to grid space, floored to a tile and reported through
 * OnTileTouched or OnDraggedOverTile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IsoGrid : MonoBehaviour {

    public const float cellHeight = 1f;
    /// <summary>
    /// Full diamond width and height of a cell in local units; the two conversions and
    /// GenerateCorners all use them, so changing one affects both layout and picking.
    /// </summary>
    public const float cellWidth = 1.4143647f;

    public TileEvent OnTileTouched, OnDraggedOverTile;

    public int width = 8, height = 8;
    public int2 offset;
    public bool debug = true;

    public IsoCell cellPrefab;

    public Text cellLabelPrefab;

    IsoCell[] cells;
    Canvas gridCanvas;
    IsoMesh isoMesh;
    Vector2[] mCorners = null;
    Transform mCellsParent = null;

    public Vector2[] corners
    {
        get { return mCorners; }
    }

    void Awake() {
        mCorners = GenerateCorners();
        gridCanvas = GetComponentInChildren<Canvas>();
		isoMesh = GetComponentInChildren<IsoMesh>();
		
		// Filled in row order, so a cell's index is (y - offset.y) * width + (x - offset.x); with
		// width 8 and zero offset, cell (3, 2) lands at 19.
		cells = new IsoCell[height * width];
        GameObject go = new GameObject("Cells Parent");
        mCellsParent = go.transform;
        go.transform.SetParent(this.transform);
        for (int y = offset.y, i = 0 ; y < offset.y + height ; y++) {
            for (int x = offset.x ; x < offset.x + width ; x++) {
                CreateCell(x, y, i++);
            }
        }
	}

    void Start() {
        // Start runs after every Awake, so the cells exist and IsoMesh has its lists and collider
        // before triangulation.
        isoMesh.Triangulate(this, cells);
    }

    void Update () {
        // process mouse/touch events
        if (Input.touchCount > 0) {
            // get first touch and check it's not over the UI first
			if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
				Touch touch = Input.GetTouch(0);
				// process touch began or moved events
				if (touch.phase == TouchPhase.Began) {
					HandleInput(touch.position, TouchAction.Touch);

				} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
					HandleInput(touch.position, TouchAction.Drag);

				}
			}
		}
	}

    /// <summary>
    /// Flooring rather than truncation keeps negative positions right: (-0.2, 1.7) gives tile (-1,
    /// 1).
    /// </summary>
    public static int2 PositionToTile(Vector2 position) {
        return new int2(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y));
    }


    /// <summary>
    /// Inverts CartesianToIso and adds half a cell on both axes, so a cell's diamond maps to the
    /// unit square starting at its coordinate; e.g. iso point (0.707, 0.5), the centre of cell (1,
    /// 0), becomes about (1.5, 0.5) and floors to (1, 0).
    /// </summary>
    public Vector2 IsoToCartesian(float x, float y) {
        Vector2 position = new Vector2();
        float odd = 1f / 2f;
        position.x = (x / cellWidth) + (y + odd) / cellHeight;
        position.y = (y + odd) / cellHeight - (x / cellWidth);
        return position;
    }

    public Vector2 IsoToCartesian(Vector2 position) {
        return IsoToCartesian(position.x, position.y);
    }

    public Vector2 IsoToCartesian(int2 position) {
        return IsoToCartesian(position.x, position.y);
    }

    /// <summary>
    /// Turns grid coordinates into the diamond layout: (1, 0) becomes (cellWidth / 2, 0.5) and (0,
    /// 1) becomes (-cellWidth / 2, 0.5).
    /// </summary>
    public Vector2 CartesianToIso(float x, float y) {
        return new Vector2() {
            x = (x - y) * (cellWidth / 2),
            y = (x + y) * (cellHeight / 2)
        };
    }

    public Vector2 CartesianToIso(Vector2 position) {
        return CartesianToIso(position.x, position.y);
    }

    public Vector2 CartesianToIso(int2 position) {
        return CartesianToIso(position.x, position.y);
    }


    void HandleInput(Vector3 touchPosition, TouchAction action) {
        // ray cast into scene at screen position
        Ray ray = Camera.main.ScreenPointToRay(touchPosition);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo)) {
            // translate RayCast hit point into a local tile position
            Vector3 hit = transform.InverseTransformPoint(hitInfo.point);
            // The Vector2 cast drops local z, so only the hit's position in the grid plane decides
            // the tile.
            int2 tile = PositionToTile(IsoToCartesian((Vector2)hit));
            switch (action) {
                case TouchAction.Touch:
                    // user touch a single, actual tile
                    TouchCell(tile);
                    break;
                case TouchAction.Drag:
                    // user is dragging over the tile
                    DragOverCell(tile);
                    break;
            }
        }
    }

    void TouchCell(int2 tile) {
        if (OnTileTouched != null) OnTileTouched.Invoke(tile);
    }

    void DragOverCell(int2 tile) {
        if(OnDraggedOverTile != null) OnDraggedOverTile.Invoke(tile);
    }

    void CreateCell(int x, int y, int i) {

        Vector2 converted = CartesianToIso(x, y);

        // instantiate cell
        IsoCell cell = cells[i] = Instantiate<IsoCell>(cellPrefab);
        cell.transform.SetParent(mCellsParent, false);

		cell.transform.localPosition = converted;

        // add label for debug
        if (debug) {
            Text label = Instantiate<Text>(cellLabelPrefab);
            label.rectTransform.SetParent(gridCanvas.transform, false);
            label.rectTransform.anchoredPosition = new Vector2(converted.x, converted.y);
            label.text = "(" + x + ", " + y + ")";
        }
	}
	
    /// <summary>
    /// Offsets from a cell centre in bottom, left, top, right order; IsoMesh relies on this order
    /// to build each cell's two triangles.
    /// </summary>
    Vector2[] GenerateCorners() {
        Vector2[] corners = { new Vector2(0, -cellHeight / 2),
                new Vector2(-cellWidth / 2, 0),
                new Vector2(0, cellHeight / 2),
                new Vector2(cellWidth / 2, 0)
            };
            
        return corners;
    }
	
	enum TouchAction { Touch, Drag }
}
