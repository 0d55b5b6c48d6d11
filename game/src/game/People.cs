/*
 * Moves a character along waypoint paths from CWaypoints. MoveTo, MoveNearTo and MoveFromTo fill
 * road and start the Move coroutine, while RandomMove wanders between random neighbours instead.
 * Move asks GetNextTarget for each point. It jumps across points whose property is "isPortal" and
 * otherwise glides there through MoveDirectlyTo at Speed times speedMultyply, carrying leftover
 * frame time in startShift. lastRoadPoint and nextRoadPoint track the current segment, and
 * subclasses react through the NextDirection, SetRoadProperty and Arrived hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
    /// <summary>extends MonoBehaviour</summary>
    public class People : MonoBehaviour
    {
        /// <summary>
        /// When true, MoveDirectlyTo skips the SearchColliders call on each frame.
        /// </summary>
        [System.NonSerialized]
        protected bool isFly = false;
        private bool isRandomMove = false;

        /// <summary>
        /// Runs after Awake. It snaps the character onto the waypoint nearest its placed position,
        /// records that point as home, and marks the character as standing and arrived.
        /// </summary>
        protected System.Collections.IEnumerator Start()
        {
            isMoving = false;
            isForceStop = false;
            isArrived = true;

            homePoint = CWaypoints.Instance.GetNearPoint(transform.position);
            SetCurrentPosition(homePoint);

            lastRoadPoint = homePoint;
            nextRoadPoint = homePoint;

            yield break;
        }

        private readonly List<Renderer> AllRenderer = new List<Renderer>();

        /// <summary>
        /// Collects the renderers under the child named "image", including inactive ones, so that
        /// SetVisibility can toggle all of them.
        /// </summary>
        protected void Awake()
        {
            Transform image_layer = transform.Find("image");
            AllRenderer.AddRange(image_layer.GetComponentsInChildren<Renderer>(true));
            var rend = image_layer.GetComponent<Renderer>();

            if (rend)
            {
                AllRenderer.Add(rend);
            }
        }

        protected void SetVisibility(bool isVisible)
        {
            AllRenderer.ForEach(r => r.enabled = isVisible);
        }

        virtual protected void Update()
        {
        }

        public void SetCurrentPosition(Point point)
        {
            lastRoadPoint = point;
            nextRoadPoint = point;

            Vector3 pos = point.position;
            // Depth follows height: a point at y 3 gets its z raised by 3 times PlaneAngle, the
            // same mapping that is applied to every movement target.
            pos.z += pos.y * CommonIncludes.PlaneAngle;
            transform.position = pos;
        }

        public virtual float Speed
        {
            get;
            set;
        } = 4f;


        /// <summary>
        /// Scales Speed when computing travel time: a distance of 6 at Speed 4 with a multiplier of
        /// 1.5 takes 1 second.
        /// </summary>
        [HideInInspector] public float speedMultyply = 1f;

        public virtual Point lastRoadPoint
        {
            get; protected set;
        }
        public Point nextRoadPoint
        {
            get; protected set;
        }

        public bool isMoving
        {
            get; private set;
        }

        public bool isForceStop
        {
            get; private set;
        }

        public bool isArrived
        {
            get; private set;
        }

        public Point homePoint
        {
            get; set;
        }

        /// <summary>
        /// The path being walked. During RandomMove it holds only the current random point, at
        /// index 0.
        /// </summary>
        private List<Point> road = new List<Point>();
        /// <summary>
        /// Is -1 before a walk starts; NextTargetRoad increments it before reading road.
        /// </summary>
        private int currentRoadIndex = -1;
        private string activRoadProperty = "";

        public static readonly int floatSpeed = Animator.StringToHash("Speed");
        public static readonly int floatDirectionX = Animator.StringToHash("DirectionX");
        public static readonly int floatDirectionY = Animator.StringToHash("DirectionY");
        public static readonly int boolPortal = Animator.StringToHash("isPortal");

        private Coroutine lastMove;
        /// <summary>
        /// Seconds of the last frame left over after reaching a segment's end. They are spent at
        /// the start of the next segment, so the pace stays even across waypoints.
        /// </summary>
        private float startShift;
        /// <summary>
        /// Added only to the final road point; it is zero unless MoveTo is called with an offset.
        /// </summary>
        private Vector3 finalPointOffset;


        /// <summary>
        /// Only one Move runs at a time: starting a new walk replaces the old one and returns to
        /// path mode.
        /// </summary>
        private void StartCoroutineMove()
        {
            StopCoroutineMove();
            isRandomMove = false;
            lastMove = StartCoroutine(Move());
        }

        private void StopCoroutineMove()
        {
            if (lastMove != null)
            {
                StopCoroutine(lastMove);
            }
        }

        private IEnumerator Move()
        {
            StartMoving();
            // Because of this one-frame wait, the first target is read on the next frame, so
            // values set by the caller right after starting (isRandomMove, finalPointOffset) still
            // take effect.
            yield return null;

            Vector3 target = GetNextTarget();
            // Random walks never set isArrived, so they loop until another walk replaces them.
            while (!isArrived)
            {
                NextDirection(target);
                CheckRoadProperty();

                //Portal animation
                if (activRoadProperty == "isPortal")
                {
                    // Portal step: the character jumps straight to the target with no travel time,
                    // and the property is cleared so the next segment is walked normally.
                    transform.position = target;
                    activRoadProperty = "";
                    target = GetNextTarget();
                }
                else
                {
                    Vector3 vector = target - transform.position;
                    // Distance uses the depth-mapped z so travel time matches the rendered
                    // position; zero-length segments are skipped without waiting a frame.
                    vector.z = vector.y * CommonIncludes.PlaneAngle;
                    var distance = vector.magnitude;

                    if (distance > float.Epsilon)
                    {
                        var moveTime = distance / (Speed * speedMultyply);
                        yield return MoveDirectlyTo(target, moveTime);
                    }

                    target = GetNextTarget();
                }
            }
        }

        private void CheckRoadProperty()
        {
            // Fires SetRoadProperty only when leaving a point that has a property along a real
            // segment; a standing character (last equals next) is ignored.
            if (lastRoadPoint == null || lastRoadPoint.property.Length <= 0 || lastRoadPoint == nextRoadPoint)
                return;

            activRoadProperty = lastRoadPoint.property;
            SetRoadProperty(activRoadProperty);
        }

        /// <summary>
        /// Interpolates by remaining time: the position is Lerp(target, start, remaining/allTime),
        /// so 0.9 s left of 1 s puts the character 10% of the way along.
        /// </summary>
        private IEnumerator MoveDirectlyTo(Vector3 targetPos, float moveTime)
        {
            var startPos = transform.position;

            var allTime = moveTime;
            // If the carried-over time covers the whole segment, the character jumps to its end
            // and the rest of the time is kept for the next segment.
            if (moveTime <= startShift)
            {
                startShift -= moveTime;
                transform.position = targetPos;
                yield break;
            }

            moveTime -= startShift;
            transform.position = Vector3.Lerp(targetPos, startPos, moveTime / allTime);
            yield return null;

            // Stops once less than one frame remains. While isForceStop is set or isMoving is
            // false, the inner loop keeps yielding without spending time, so the move pauses
            // rather than skips.
            while (moveTime > Time.deltaTime)
            {
                if (!isFly)
                {
                    SearchColliders();
                }

                moveTime -= Time.deltaTime;
                transform.position = Vector3.Lerp(targetPos, startPos, moveTime / allTime);
                do
                {
                    yield return null;
                } while (isForceStop || !isMoving);
            }

            transform.position = targetPos;
            // The overrun becomes the next start shift: with 0.01 s left and a 0.016 s frame,
            // 0.006 s carries forward.
            startShift = Time.deltaTime - moveTime;
        }

        /// <summary>
        /// Decides where in road to begin, based on where the character stands relative to the
        /// first two points.
        /// </summary>
        private void StartMoving()
        {
            currentRoadIndex = -1;

            isMoving = true;
            isArrived = false;

            startShift = 0;

            // Контроль корректности входных данных
            if (road.Count <= 1)
            {
                // For a road of one point the index stays -1, so road[0] is the first target.
                return;
            }


            // Тупик
            if (lastRoadPoint.property.Length > 0 && nextRoadPoint == road[0])
            {
                // The index also stays -1 here, so road[0] is walked to first.
                return;
            }

            // When the character is standing on a point, road[0] is skipped and the walk heads to
            // road[1].
            if (lastRoadPoint == nextRoadPoint)
            {
                currentRoadIndex++;
            }
            else if (road[0].property.Length > 0 && lastRoadPoint == road[1])
            {
                // When the character is already on road[1] after leaving road[0], which has a
                // property, the walk starts at road[1] and treats it as the current point.
                currentRoadIndex++;
                nextRoadPoint = lastRoadPoint;
            }
            else if (lastRoadPoint == road[0] && nextRoadPoint == road[1])
            {
                // When the character is mid-segment from road[0] to road[1], it continues on to
                // road[1] instead of turning back.
                currentRoadIndex++;
                lastRoadPoint = nextRoadPoint;
            }

        }

        private Vector3 GetNextTarget()
        {
            Vector3 target;
            if (isRandomMove)
            {
                target = NextTargetRandom();
            }
            else
            {
                target = NextTargetRoad();
            }
            target.z += target.y * CommonIncludes.PlaneAngle;

            // A target equal to the current position is skipped by recursing, except on arrival,
            // where the current position is the expected result.
            if (target != transform.position || isArrived)
            {
                return target;
            }

            //Защита от зацикливания
            return GetNextTarget();
        }

        protected virtual void SetRoadProperty(string property)
        {
        }

        private Vector3 NextTargetRoad()
        {
            // Once the index passes the end: movement stops, lastRoadPoint settles on the final
            // point, Arrived fires and the current position is returned.
            currentRoadIndex++;
            if (currentRoadIndex >= road.Count)
            {
                isMoving = false;
                isArrived = true;
                lastRoadPoint = nextRoadPoint;
                Arrived();
                return transform.position;
            }

            // For the first two indices, lastRoadPoint takes the previous nextRoadPoint, so the
            // first segment starts from where the character stood.
            lastRoadPoint = currentRoadIndex > 1 ? road[currentRoadIndex - 1] : nextRoadPoint;
            nextRoadPoint = road[currentRoadIndex];
            // For example, on a road of 3 points only index 2 gets finalPointOffset.
            return road[currentRoadIndex].position + (currentRoadIndex >= road.Count - 1 ? finalPointOffset : Vector3.zero);
        }

        private Vector3 NextTargetRandom()
        {
            var lastPos = road[0];
            if (road[0] != null)
            {
                lastRoadPoint = road[0];
            }

            // The integer Random.Range excludes its upper bound, so any neighbour can be picked.
            // The choice overwrites road[0] and becomes the start of the next step.
            var targetPoint = lastPos.neighbours[Random.Range(0, lastPos.neighbours.Count)];
            road[0] = targetPoint;
            nextRoadPoint = targetPoint;

            return targetPoint.position;
        }

        public void MoveFromTo(Point from, Point to)
        {
            // Plans from an explicit start rather than the current point, and leaves
            // finalPointOffset as it was.
            road = CWaypoints.Instance.GetPath(from, to);
            if (road.Count > 0)
            {
                StartCoroutineMove();
            }
        }

        public void MoveTo(Point to, Vector2 offset, Vector3 targetPosition)
        {
            MoveTo(to);
            if (road.Count <= 0)
                return;

            // normal points from the last waypoint toward targetPosition in the XY plane, and
            // PlanNormal is normal turned a quarter turn left. A target due right gives normal
            // (1,0) and PlanNormal (0,1), so an offset of (0.5,2) becomes (2,0.5).
            var normal = (Vector2)(targetPosition - road[road.Count - 1].position);
            normal.Normalize();
            Debug.Log("Normal " +normal);
            var PlanNormal = new Vector2(-normal.y, normal.x);

            finalPointOffset = (offset.x * PlanNormal + offset.y * normal);
            Debug.Log("Offset " + finalPointOffset);
        }

        public void MoveNearTo(Point to)
        {
            if (!StartMove(to))
                return;

            // формирование первой части
            if (road.Count > 1)
            {
                // Drops the destination so the walk stops at the waypoint before it; a path of one
                // point is kept as it is.
                road.RemoveAt(road.Count - 1);
            }

            if (road.Count <= 0)
                return;

            StartCoroutineMove();
        }

        public void MoveTo(Point to)
        {
            if (!StartMove(to))
                return;

            if (road.Count <= 0)
                return;

            StartCoroutineMove();
        }

        bool StartMove(Point to)
        {
            road.Clear();

            // Plans from the point being headed to, if there is one, so an order given mid-segment
            // starts from that segment's end.
            Point from = nextRoadPoint != null ? nextRoadPoint : lastRoadPoint;

            // Already at the destination: Arrived fires at once and no walk starts.
            if (from == to)
            {
                Arrived();
                return false;
            }

            road = CWaypoints.Instance.GetPath(from, to);

            finalPointOffset = Vector3.zero;
            return true;
        }

        public virtual void NextDirection(Vector3 nextPosition)
        {
        }

        protected void RandomMove()
        {
            // Builds a road of one point, so StartMoving leaves the index at -1. isRandomMove is
            // set after starting because StartCoroutineMove clears it, and Move first reads it
            // only on its next frame.
            road.Clear();
            road.Add(lastRoadPoint);

            StartCoroutineMove();
            isRandomMove = true;

            return;
        }

        public void SetEffectByName(string _name, bool b)
        {
            // Transform.Find accepts a child name or a path; a missing effect is ignored.
            Transform effect = transform.Find(_name);
            if (effect == null) return;
            effect.gameObject.SetActive(b);
        }

        protected virtual void Arrived()
        {
        }

		private void SearchColliders()
		{
		}


        public void ForceStop(bool isStop)
        {
            // Pauses or resumes the current MoveDirectlyTo without losing its remaining time.
            isForceStop = isStop;
        }


    }
}
