using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain ball, and the base of every piece: a drag launches it at the frame, where a side of its own
/// colour clears it and any other colour sends it back to its place.
/// </summary>
public class BlockInfo : MonoBehaviour {
    public Color blockColor;
    [Header("飛行速度 (每秒單位)")]
    public float speed = 30f;

    protected Transform myTransform;
    protected Animator anim;
    protected DataRecord record;
    protected CameraZoom cameraZoom;
    protected SceneControl sceneControl;
    protected InitializeBoard initializeBoard;
    protected AudioPlay audioPlay;
    protected Combo combo;
    protected Edge edge;

    protected Vector3 startPosition;
    private Vector2 direction;
    private Vector3 pressPosition;
    private bool pressed;
    private bool flying;

    protected virtual void Start() {
        myTransform = transform;
        anim = GetComponent<Animator>();
        GameObject controller = GameObject.FindGameObjectWithTag("GameController");
        record = controller.GetComponent<DataRecord>();
        sceneControl = controller.GetComponent<SceneControl>();
        initializeBoard = controller.GetComponent<InitializeBoard>();
        combo = controller.GetComponent<Combo>();
        audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
        edge = GameObject.FindGameObjectWithTag("Edge").GetComponent<Edge>();
        cameraZoom = Camera.main.GetComponent<CameraZoom>();
        SetRecord(true, 1);
    }

    protected virtual void SetRecord(bool add, int i) {
        record.SetNormalBalls(add, i, gameObject);
    }

    /// <summary>
    /// One block and the gap after it, as the board lays them out.
    /// </summary>
    protected float BlockStep {
        get { return GetComponent<SpriteRenderer>().bounds.size.x * 1.25f; }
    }

    protected virtual void OnMouseDown() {
        pressPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pressed = true;
    }

    /// <summary>
    /// Half a block of drag launches the ball along the drag's main axis; in Strategy it spends a move.
    /// </summary>
    protected virtual void OnMouseDrag() {
        if (!pressed || flying || !initializeBoard.canCheckBlock || sceneControl.finish || sceneControl.pause)
            return;
        Vector2 drag = Camera.main.ScreenToWorldPoint(Input.mousePosition) - pressPosition;
        if (drag.magnitude < GetComponent<SpriteRenderer>().bounds.size.x / 2)
            return;

        pressed = false;
        if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
            direction = drag.x > 0 ? Vector2.right : Vector2.left;
        else
            direction = drag.y > 0 ? Vector2.up : Vector2.down;
        startPosition = myTransform.position;
        flying = true;

        if (sceneControl.levelType == LevelType.Strategy) {
            initializeBoard.moves--;
            sceneControl.SetMoveText(initializeBoard.moves);
        }
    }

    protected virtual void Update() {
        if (!flying)
            return;
        myTransform.position += (Vector3)(direction * speed * Time.deltaTime);

        // The frame is the screen less the button bars at top and bottom.
        Vector3 screen = Camera.main.WorldToScreenPoint(myTransform.position);
        if (screen.x < 0 || screen.x > Screen.width || screen.y < sceneControl.buttonHeight || screen.y > Screen.height - sceneControl.buttonHeight)
            ReachEdge();
    }

    void ReachEdge() {
        flying = false;
        if (edge.GetEdgeColor(myTransform.position, direction) == blockColor) {
            Clear();
        }
        else {
            myTransform.position = startPosition;
            initializeBoard.bgColor.Grey();
        }

        if (sceneControl.levelType == LevelType.Strategy && initializeBoard.moves <= 0 && record.normalBalls > 0)
            sceneControl.GameOver();
    }

    protected virtual void Clear() {
        audioPlay.PlayCombo();
        initializeBoard.bgColor.BackgroundChange(blockColor);
        combo.StartCombo(1);
        DestroyBlock();
    }

    /// <summary>
    /// An arrow turns the flying ball its way; a blackhole sends it out one block beyond the next hole.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collision) {
        if (!flying)
            return;

        ArrowBlockInfo arrow = collision.GetComponent<ArrowBlockInfo>();
        if (arrow != null) {
            myTransform.position = arrow.transform.position;
            direction = arrow.arrowDirection;
            return;
        }

        BlackholeInfo hole = collision.GetComponent<BlackholeInfo>();
        if (hole != null) {
            List<GameObject> holes = record.blackholeList;
            Vector3 next = holes[(hole.index + 1) % holes.Count].transform.position;
            myTransform.position = next + (Vector3)(direction * BlockStep);
            audioPlay.PlayBlackhole();
        }
    }

    public void DestroyBlockNoDetect() {
        SetRecord(false, -1);
        record.destroy++;
        initializeBoard.liveBlocks.Remove(gameObject);
        sceneControl.AddScore(1, false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Also clears the level once no normal ball is left on a finished board.
    /// </summary>
    public void DestroyBlock() {
        DestroyBlockNoDetect();
        if (record.normalBalls > 0 || !initializeBoard.canCheckBlock)
            return;

        audioPlay.PlayAllClear();
        initializeBoard.bgColor.Rainbow();
        foreach (GameObject piece in initializeBoard.liveBlocks) {
            piece.GetComponent<BlockInfo>().SetRecord(false, -1);
            Destroy(piece);
        }
        initializeBoard.liveBlocks.Clear();
        initializeBoard.NextLevel();
    }
}
