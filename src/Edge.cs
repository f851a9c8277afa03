/*
 * Animates a frame of four line renderers around the play area between the top and bottom bars,
 * and reports which line's colour lies at a point. Start reads the bar height from SceneControl,
 * builds the rectangle's corners and splits it into four bent lines. It then starts MoveCoroutine,
 * which moves the line ends and pushes them to the renderers each frame until SceneControl reports
 * finish. GetEdgeColor reads the same arrays, so its answer follows the lines' current positions.
 */
using UnityEngine;
using System.Collections;

public class Edge : MonoBehaviour
{
    private SceneControl sceneControl;
    //外框移動速度
    public float edgeMoveSpeed;
    /// <summary>
    /// Set in Start, so the first Lerp step counts time since the frame began to move.
    /// </summary>
    protected float startTime;
    //點
    protected Vector3[] vertex = new Vector3[4];
    //計算外框範圍
    protected float barHeight;
    //線
    public LineRenderer[] lines = new LineRenderer[4];
    /// <summary>
    /// Each entry holds three points: start, corner and end. Line i begins bent at vertex (i+1) mod
    /// 4, running from the midpoint of one side through that corner to the midpoint of the next
    /// side.
    /// </summary>
    protected Vector3[][] line = new Vector3[4][];
    /// <summary>
    /// Where each line's start and end points began the current move; MoveLines lerps away from
    /// these.
    /// </summary>
    protected Vector3[][] startPosition = new Vector3[4][];

    protected virtual void Start()
    {
        sceneControl = GameObject.Find("GameController").GetComponent<SceneControl>();
        barHeight = sceneControl.buttonHeight;
        SetPoints();
        CauculateLines();
        startTime = Time.time;
        StartCoroutine(MoveCoroutine());
    }

    /// <summary>
    /// 遊戲繼續用的 function 
    /// </summary>
    public void ReMoveLine()
    {
        StartCoroutine(MoveCoroutine());
    }
    
    protected virtual IEnumerator MoveCoroutine()
    {
        while (!sceneControl.finish)
        {
            if (!sceneControl.pause)
            {
                MoveLines();
                SetLines();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    protected void SetPoints()
    {
        // Corners run top-left, top-right, bottom-right, bottom-left, each inset by barHeight
        // pixels from the top or bottom of the screen.
        vertex[0] = Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height - barHeight));
        vertex[1] = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height - barHeight));
        vertex[2] = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, barHeight));
        vertex[3] = Camera.main.ScreenToWorldPoint(new Vector2(0, barHeight));
    }

    protected void CauculateLines()
    {
        line[0] = new Vector3[] { (vertex[0] + vertex[1]) / 2, vertex[1], (vertex[1] + vertex[2]) / 2 };
        line[1] = new Vector3[] { (vertex[1] + vertex[2]) / 2, vertex[2], (vertex[2] + vertex[3]) / 2 };
        line[2] = new Vector3[] { (vertex[2] + vertex[3]) / 2, vertex[3], (vertex[3] + vertex[0]) / 2 };
        line[3] = new Vector3[] { (vertex[3] + vertex[0]) / 2, vertex[0], (vertex[0] + vertex[1]) / 2 };
        for (int i = 0; i < 4; i++)
        {
            startPosition[i] = new Vector3[] { line[i][0], line[i][2] };
        }

        for (int i = 0; i < 4; i++)
            lines[i].SetPositions(line[i]);
    }

    protected void SetLines()
    {
        for (int i = 0; i < 4; i++)
            lines[i].SetPositions(line[i]);
    }

    protected void MoveLines()
    {
        for (int i = 0; i < 4; i++)
        {
            // The factor grows by edgeMoveSpeed per second and Lerp clamps it, so each point lands
            // exactly on its target after 1/edgeMoveSpeed seconds, for example two seconds at 0.5.
            line[i][0] = Vector3.Lerp(startPosition[i][0], line[i][1], edgeMoveSpeed * (Time.time - startTime));
            line[i][2] = Vector3.Lerp(startPosition[i][1], line[i + 1 > 3 ? 0 : i + 1][1], edgeMoveSpeed * (Time.time - startTime));
            // All lines share startTime, so all of them arrive together. The start positions then
            // reset to the current corners and each corner moves on to the next one clockwise, so
            // every later move covers a full side rather than half of one.
            if (line[i][0] == line[i][1])
            {
                for (int j = 0; j < 4; j++)
                {
                    startPosition[j][0] = line[j][1];
                    startPosition[j][1] = line[j + 1 > 3 ? 0 : j + 1][1];
                }
                Vector3 t = line[0][1];
                line[0][1] = line[1][1];
                line[1][1] = line[2][1];
                line[2][1] = line[3][1];
                line[3][1] = t;

                startTime = Time.time;
            }
        }
    }

    /// <summary>
    /// 回傳指定點的 LineRenderer 顏色
    /// </summary>
    public Color GetEdgeColor(Vector2 position, Vector2 direction)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // Up matches segments whose x increases, which are on the top side. Down, left and
                // right match the bottom, left and right sides the same way. The first matching
                // line wins, and Color.clear means no segment covers the point.
                if (direction == Vector2.up && position.x >= line[i][j].x && position.x <= line[i][j + 1].x)
                    return lines[i].startColor;
                else if (direction == Vector2.down && position.x <= line[i][j].x && position.x >= line[i][j + 1].x)
                    return lines[i].startColor;
                else if (direction == Vector2.left && position.y >= line[i][j].y && position.y <= line[i][j + 1].y)
                    return lines[i].startColor;
                else if (direction == Vector2.right && position.y <= line[i][j].y && position.y >= line[i][j + 1].y)
                    return lines[i].startColor;
            }
        }
        return Color.clear;
    }
}
