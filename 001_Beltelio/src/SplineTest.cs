/*
 * Interactive test that turns pointer drags into a polyline and fits a spline to it. While the
 * pointer is held, each frame appends the mouse position, projected onto the world plane z = 0, to
 * drawnLine. In the Natural and Basis modes each new point after the first refits the whole
 * polyline through PolylineUtil.Spline. The results go into splineLine and equalizedLine. The
 * pointer handlers set the shared down flag, and Update reads that flag to choose between drawing
 * input and keyboard commands for mode cycling and debug drawing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Beltelio;

public class SplineTest : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum Type
    {
        CalcVelocity,
        Natural,
        Basis
    }

    [SerializeField]
    private float maxError;

    [SerializeField]
    private float samplingStep;

    [SerializeField]
    private float splineStep;

    [SerializeField]
    private float lineWidth;

    [SerializeField]
    private Camera camera;

    [SerializeField]
    private Text infoText;

    [SerializeField]
    private FullScreenInputHandler inputHandler;

    [SerializeField]
    private LineRenderer drawnLine;
    [SerializeField]
    private LineRenderer equalizedLine;
    [SerializeField]
    private LineRenderer splineLine;

    [SerializeField]
    private int order;

    [SerializeField]
    private Type type;

    [SerializeField]
    private bool loop;

    /// <summary>
    /// Set by OnPointerDown and cleared by OnPointerUp. Update takes points and order changes only
    /// while it is true.
    /// </summary>
    private bool down;

    public void OnPointerDown(PointerEventData eventData)
    {
        down = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        down = false;
    }

    void Start()
    {
        // Touches are reported through the mouse API, so Input.mousePosition also follows a finger
        // on touch devices.
        Input.simulateMouseWithTouches = true;
    }
    void Update()
    {
        var dt = Time.deltaTime;
        var inputPosition = Input.mousePosition;

        // Shows the held flag, the order and the mode every frame, for example "True,2:Natural".
        infoText.text = string.Format("{0},{1}:{2}", down, order, type);

        if (down)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                // The order stays within 0 to 3: pressing Up at 3 keeps it at 3, and pressing Down
                // at 0 keeps it at 0.
                order = Mathf.Clamp(order + 1, 0, 3);
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                order = Mathf.Clamp(order - 1, 0, 3);
            }
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                drawnLine.positionCount = 0;
                splineLine.positionCount = 0;

                equalizedLine.positionCount = 0;
                // Leaving Update here means no point is added in the frame the lines are cleared.
                return;
            }
            switch (type)
            {
                case Type.CalcVelocity:
                    if (Input.GetKeyDown(KeyCode.A))
                    {
                        // In this mode A clears only the drawn and spline lines, and equalizedLine
                        // keeps its points.
                        drawnLine.positionCount = 0;
                        splineLine.positionCount = 0;
                        return;
                    }

                    // The count grows first so that the new last index, positionCount − 1, is
                    // valid for SetPosition.
                    drawnLine.positionCount += 1;

                    var p3 = inputPosition;
                    // The point is projected at the near clip plane depth and then flattened to z
                    // = 0, so all drawn points lie in one plane.
                    var wp3 = camera.ScreenToWorldPoint(
                            new Vector3(p3.x, p3.y, camera.nearClipPlane));
                    wp3.z = 0;
                    drawnLine.SetPosition(drawnLine.positionCount - 1, wp3);
                    break;
                case Type.Natural:
                    drawnLine.positionCount += 1;

                    var p = inputPosition;
                    var wp = camera.ScreenToWorldPoint(
                            new Vector3(p.x, p.y, camera.nearClipPlane));
                    wp.z = 0;
                    drawnLine.SetPosition(drawnLine.positionCount - 1, wp);

                    // A fit needs at least two points, so the first point of a stroke only records
                    // itself.
                    if (drawnLine.positionCount == 1)
                    {
                        return;
                    }

                    CalcNatural();

                    break;
                case Type.Basis:
                    drawnLine.positionCount += 1;

                    var p2 = inputPosition;
                    var wp2 = camera.ScreenToWorldPoint(
                            new Vector3(p2.x, p2.y, camera.nearClipPlane));
                    wp2.z = 0;
                    drawnLine.SetPosition(drawnLine.positionCount - 1, wp2);

                    if (drawnLine.positionCount == 1)
                    {
                        return;
                    }

                    CalcBasis();
                    break;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                drawnLine.positionCount = 0;
                splineLine.positionCount = 0;
                equalizedLine.positionCount = 0;

                // Cycles through the enum by index and wraps around: Basis (2) + 1 = 3, and 3 % 3
                // = 0 gives CalcVelocity.
                type = (Type)(((int)type + 1) % Enum.GetValues(typeof(Type)).Length);
            }
            if (Input.GetKeyDown(KeyCode.K))
            {
                // n points give n − 1 segments, each kept for one second. With zero or one point
                // the loop body never runs.
                for (int i = 0, n = drawnLine.positionCount; i < n - 1; ++i)
                {
                    var p = drawnLine.GetPosition(i);
                    var np = drawnLine.GetPosition(i + 1);
                    Debug.DrawLine(p, np, Color.white, 1f);
                }
                for (int i = 0, n = splineLine.positionCount; i < n - 1; ++i)
                {
                    var p = splineLine.GetPosition(i);
                    var np = splineLine.GetPosition(i + 1);
                    Debug.DrawLine(p, np, Color.black, 1f);
                }
                for (int i = 0, n = equalizedLine.positionCount; i < n - 1; ++i)
                {
                    var p = equalizedLine.GetPosition(i);
                    var np = equalizedLine.GetPosition(i + 1);
                    Debug.DrawLine(p, np, Color.green, 1f);
                }
            }
        }

        // CalcNatural and CalcBasis read the points the same way. The mode reaches the fit only
        // through the type field that CalcSpline passes on.
        void CalcNatural()
        {
            var points = new Vector3[drawnLine.positionCount];
            drawnLine.GetPositions(points);

            CalcSpline(points);
        }

        void CalcBasis()
        {
            var points = new Vector3[drawnLine.positionCount];
            drawnLine.GetPositions(points);

            CalcSpline(points);
        }

        void CalcSpline(Vector3[] splinePoints)
        {
            // Both output lines are emptied first, so the new result replaces the old fit instead
            // of adding to it.
            splineLine.positionCount = 0;
            equalizedLine.positionCount = 0;
            splineLine.SetWidth(lineWidth, lineWidth);
            // The spline positions are then read relative to splineLine's own transform rather
            // than in world space.
            splineLine.useWorldSpace = false;

            // Refits every drawn point on each call, so the cost grows with the length of the
            // stroke.
            PolylineUtil.Spline(type, order, splinePoints, splineStep, out var points, out var equalized);

            // The count is set before the loop because SetPosition only accepts indexes below
            // positionCount.
            splineLine.positionCount = points.Count;

            for (int i = 0; i < splineLine.positionCount; ++i)
            {
                splineLine.SetPosition(i, points[i]);
            }

            equalizedLine.positionCount = equalized.Count;

            for (int i = 0; i < equalized.Count; ++i)
            {
                equalizedLine.SetPosition(i, equalized[i]);
            }
        }
    }
}
