using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the road: while drawing is enabled, a press starts a new line, dragging adds the pointer's
/// world points, and the line's edge collider follows its points so the car can drive on it.
/// </summary>
public class DrawLine2D : MonoBehaviour
{
    public static DrawLine2D Instance;
    public static bool EnableDrawing;

    public Material LineMaterial;
    // One texture per map, in map order.
    public Texture2D[] LineTextures;
    public float LineWidth = 0.2f;

    List<GameObject> lines = new List<GameObject>();
    LineRenderer currentLine;
    EdgeCollider2D currentEdge;
    List<Vector2> points = new List<Vector2>();

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!EnableDrawing)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            GameObject line = new GameObject("Line");
            lines.Add(line);
            currentLine = line.AddComponent<LineRenderer>();
            currentLine.material = LineMaterial;
            currentLine.startWidth = LineWidth;
            currentLine.endWidth = LineWidth;
            currentLine.positionCount = 0;
            currentLine.AddEdgeCollider();
            currentEdge = line.GetComponent<EdgeCollider2D>();
            points.Clear();
            AddPoint();
        }
        else if (Input.GetMouseButton(0) && currentLine != null)
        {
            AddPoint();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            currentLine = null;
        }
    }

    void AddPoint()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 point = new Vector2(world.x, world.y);
        if (points.Count > 0 && points[points.Count - 1].x == point.x && points[points.Count - 1].y == point.y)
            return;
        points.Add(point);
        currentLine.positionCount = points.Count;
        currentLine.SetPosition(points.Count - 1, point);
        currentEdge.points = points.ToArray();
    }

    public void ResetAllLines()
    {
        foreach (GameObject line in lines)
        {
            Destroy(line);
        }
        lines.Clear();
        currentLine = null;
    }

    public void SelectLineTexture(int mapId)
    {
        LineMaterial.mainTexture = LineTextures[mapId];
    }
}
