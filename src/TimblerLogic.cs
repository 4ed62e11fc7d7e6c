/*
 * Moves a grab point around a looping list of waypoints and pauses at each one. It moves only in
 * fixed steps where the hero is near it or near one of its neighbours. RouteLogicDo picks the next
 * waypoint when none is active and steps toward it. RouteCheckIfFinished then snaps the point onto
 * the waypoint, starts that waypoint's pause and notifies the TimblerParent listener, which also
 * receives every step through OnMoveStep.
 */
using System.Collections.Generic;
using System.Linq;
using LevelDatas;
using UnityEngine;
using IxradexFramework.Maths;
using Object=UnityEngine.Object;

public class TimblerLogic : MonoBehaviour
{
    public List<TimblerRoute> Routes = new List<TimblerRoute>();

    public float Speed = 1;

    public float OffsetForHandY;

    TimblerParent _parentListener;

    LevelController _controller;

    TimblerRoute _routeCurrent;
    int _routeIndex;
    int _routeNextIndex;
    float _routePauseTime;
    /// <summary>
    /// Arrival tolerance in local units: a leg ends once the distance drops to this value or below,
    /// or to half a step when that is larger, so a fast point that overshoots still arrives.
    /// </summary>
    float _routeMinimalDistance = 0.03f;
    /// <summary>
    /// Distance to the waypoint measured when the leg began. RouteCheckIfFinished also ends the leg
    /// if the distance ever grows beyond it.
    /// </summary>
    float _routeOldDistance;

    public List<TimblerLogic> NeighborsForLogic;

    private void Awake()
    {
        LevelObjectHelper.SetLevelController(ref _controller);

        _parentListener = GetComponent<TimblerParent>();
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    //Перемещение, при наличии маршрута
    private void RouteLogicDo()
    {
        if (Routes.Count == 0)
            return;

        // During a pause nothing moves, and RouteCheckIfFinished returns early because no waypoint
        // is active.
        if (_routePauseTime > 0)
        {
            _routePauseTime -= Time.deltaTime;
            return;
        }

        Vector3 currentPos = transform.localPosition;
        Vector3 direction = Vector3.zero;

        if (_routeCurrent == null)
        {
            // Starts a new leg. The index after the last one wraps to 0, so with 3 waypoints the
            // order is 0, 1, 2, 0, and so on, beginning at 0.
            _routeIndex = _routeNextIndex;

            _routeCurrent = Routes[_routeIndex];

            // A null entry returns before _routeNextIndex advances, so the same index is read
            // again on the next step.
            if (_routeCurrent == null)
                return;

            RouteSaveOldDistance();

            _routeNextIndex = _routeNextIndex + 1 >= Routes.Count ? 0 : _routeNextIndex + 1;

            direction = (_routeCurrent.Position - currentPos).normalized;
        }
        else
        {
            direction = (_routeCurrent.Position - currentPos).normalized;
        }

        //Движение
        Vector3 targetPos = transform.localPosition;
        // Moves Speed units per second along the unit direction. For example, Speed 1 with a 0.02
        // s fixed step moves 0.02 per call, so a 2-unit leg takes about 100 steps.
        targetPos.x += direction.x * Speed * Time.deltaTime;
        targetPos.y += direction.y * Speed * Time.deltaTime;
        targetPos.z += direction.z * Speed * Time.deltaTime;
        transform.localPosition = targetPos;

        // The listener receives this step's local delta, plus -1 when the waypoint has MoveDirRD
        // and 1 otherwise.
        if (_parentListener != null)
            _parentListener.OnMoveStep(targetPos - currentPos, _routeCurrent != null ? (_routeCurrent.MoveDirRD ? -1 : 1) : 1);
    }

    private void RouteSaveOldDistance()
    {
        if (_routeCurrent == null)
            return;

        Vector3 currentPos = transform.localPosition;

        _routeOldDistance = VectorHelpers.Vector3DistanceWithoutZ(currentPos, _routeCurrent.Position);
    }

    private void RouteCheckIfFinished()
    {
        if (_routeCurrent == null)
            return;

        Vector3 currentPos = transform.localPosition;

        float distance = VectorHelpers.Vector3DistanceWithoutZ(currentPos, _routeCurrent.Position);

        if (distance <= Mathf.Max(_routeMinimalDistance, Speed * Time.deltaTime / 2f))
        {
            // Snapping removes the leftover gap, so the next leg starts from the exact waypoint.
            transform.localPosition = _routeCurrent.Position;
            _routePauseTime = _routeCurrent.Time;
            _routeCurrent = null;

            if (_parentListener != null)
                _parentListener.OnMoveStop();

            return;
        }

        // Compared with the distance at the start of the leg, not with the previous step.
        if (distance > _routeOldDistance)
        {
            transform.localPosition = _routeCurrent.Position;
            _routePauseTime = _routeCurrent.Time;
            _routeCurrent = null;

            if (_parentListener != null)
                _parentListener.OnMoveStop();
            return;
        }
    }

    /// <summary>
    /// Draws a red bar 4 units wide at hand height OffsetForHandY. Then it draws each route
    /// segment, including the closing one back to waypoint 0, in blue pushed 0.45 in z, plus a
    /// yellow copy shifted 0.3 to a side set by the end waypoint's MoveDirRD.
    /// </summary>
    void DebugDrawLine()
    {
        float halfLineWidth = 2;

        Vector3 pos = GetPosition();

        Vector3 posMin = pos;
        posMin.Set(posMin.x - halfLineWidth, posMin.y + OffsetForHandY, posMin.z);

        Vector3 posMax = pos;
        posMax.Set(posMax.x + halfLineWidth, posMax.y + OffsetForHandY, posMax.z);

        Debug.DrawLine(posMin, posMax, Color.red);

        Vector3 z = new Vector3(0, 0, 0.45f);

        if (Routes != null && Routes.Count > 1)
        {
            for (int i = 0; i < Routes.Count - 1; i++)
            {
                Debug.DrawLine(Routes[i].Position + z, Routes[i + 1].Position + z, Color.blue);

                int dir = Routes[i + 1].MoveDirRD ? -1 : 1;

                Vector3 diff = Routes[i + 1].Position - Routes[i].Position;
                
                // A vertical segment shifts x by -0.3·dir, a horizontal one shifts y by 0.3·dir,
                // and a diagonal one gets both.
                Vector3 d = new Vector3(diff.y > 0 || diff.y < 0 ? -0.3f * dir : 0, diff.x > 0 || diff.x < 0 ? 0.3f * dir : 0, 0);

                Debug.DrawLine(Routes[i].Position + d + z, Routes[i + 1].Position + d + z, Color.yellow);
            }

            Debug.DrawLine(Routes[Routes.Count - 1].Position + z, Routes[0].Position + z, Color.blue);

            int dir2 = Routes[0].MoveDirRD ? -1 : 1;

            Vector3 diff2 = Routes[0].Position - Routes[Routes.Count - 1].Position;

            Vector3 d2 = new Vector3(diff2.y > 0 || diff2.y < 0 ? -0.3f * dir2 : 0, diff2.x > 0 || diff2.x < 0 ? 0.3f * dir2 : 0, 0);

            Debug.DrawLine(Routes[Routes.Count-1].Position + d2 + z, Routes[0].Position + d2 + z, Color.yellow);
        }
    }

    bool _isNearByHero;

    public bool IsNearByHero()
    {
        return _isNearByHero;
    }

    void UpdateDo()
    {
        if (_controller.IsGameNotUpdating())
            return;
        
        // The neighbour test reads each neighbour's flag from that neighbour's own last
        // FixedUpdate, which may be this step or the previous one, depending on update order.
        _isNearByHero = false;

        if (_controller.HeroLogic.IsEnemyNearToLogicLong(gameObject))
        {
            _isNearByHero = true;
        }
        else
        {
            // Without the hero near this point or any neighbour, movement, pause countdown and
            // arrival checks are all skipped, so the route freezes where it is.
            if (!NeighborsForLogic.Any(f => f != null && f.IsNearByHero()))
            {
                _isNearByHero = false;
                return;
            }
        }

        RouteLogicDo();
        RouteCheckIfFinished();
    }

    /// <summary>
    /// Runs in FixedUpdate, so Time.deltaTime above is the fixed time step.
    /// </summary>
    void FixedUpdate()
    {
        UpdateDo();
    }
}
