using System.Collections.Generic;
using UnityEngine;

namespace game
{
    // The level's waypoints, made from the Graph on the same object: the ways people walk.
    [RequireComponent(typeof(Graph))]
    public class CWaypoints : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last CWaypoints to wake is the one every caller reaches.
        /// </summary>
        public static CWaypoints Instance { get; private set; }

        private readonly List<Point> Points = new List<Point>();

        void Awake()
        {
            Instance = this;

            Graph graph = GetComponent<Graph>();
            // Points keeps the Graph's order, so an edge's first and second index straight into
            // it.
            graph.points.ForEach(v => Points.Add(new Point(v)));
            foreach (Edge edge in graph.edges)
            {
                // Each edge is joined both ways, so every way can be walked in either direction.
                Join(Points[edge.first], Points[edge.second]);
                Join(Points[edge.second], Points[edge.first]);
            }
        }

        /// <summary>
        /// Skips self-loops and repeated edges, so each neighbour is listed once.
        /// </summary>
        private static void Join(Point point, Point neighbour)
        {
            if (point != neighbour && !point.neighbours.Contains(neighbour))
            {
                point.neighbours.Add(neighbour);
            }
        }

        /// <summary>
        /// The nearest point in x and y only, since the Vector2 distance drops z. Ties keep the
        /// earlier point; null when the graph has no points.
        /// </summary>
        public Point GetNearPoint(Vector3 position)
        {
            Point near = null;
            foreach (Point point in Points)
            {
                if (near == null || Vector2.Distance(point.position, position) < Vector2.Distance(near.position, position))
                {
                    near = point;
                }
            }
            return near;
        }

        // The shortest way from 'from' to 'to', both included, in walking order; empty when there is none.
        public List<Point> GetPath(Point from, Point to)
        {
            Dictionary<Point, Point> previous = new Dictionary<Point, Point>();
            List<Point> path = new List<Point>();
            if (!GetDistances(from, previous).ContainsKey(to))
            {
                return path;
            }

            // previous has a link for every reachable point except 'from', so walking back always
            // ends at 'from'. When from equals to, the path is that one point.
            for (Point point = to; point != from; point = previous[point])
            {
                path.Add(point);
            }
            path.Add(from);
            path.Reverse();
            return path;
        }

        // The point with that property that is nearest to 'from' along the ways; null when none is reachable.
        public Point GetNearHomePoint(Point from, string property)
        {
            Dictionary<Point, float> distances = GetDistances(from, new Dictionary<Point, Point>());
            Point near = null;
            foreach (KeyValuePair<Point, float> pair in distances)
            {
                // Ties keep whichever point the dictionary yields first; 'from' itself counts, at
                // distance 0.
                if (pair.Key.property == property && (near == null || pair.Value < distances[near]))
                {
                    near = pair.Key;
                }
            }
            return near;
        }

        // Dijkstra: the way's length from 'from' to every reachable point, and each one's previous point on that way.
        private static Dictionary<Point, float> GetDistances(Point from, Dictionary<Point, Point> previous)
        {
            Dictionary<Point, float> distances = new Dictionary<Point, float>();
            HashSet<Point> done = new HashSet<Point>();
            List<Point> open = new List<Point>();
            distances[from] = 0;
            open.Add(from);

            // The nearest open point is found by a linear scan each round. Unreachable points
            // never enter distances.
            while (open.Count > 0)
            {
                Point point = open[0];
                foreach (Point p in open)
                {
                    if (distances[p] < distances[point])
                    {
                        point = p;
                    }
                }
                open.Remove(point);
                done.Add(point);

                foreach (Point neighbour in point.neighbours)
                {
                    float distance = distances[point] + Vector2.Distance(point.position, neighbour.position);
                    // A point reached again at an equal length keeps its first previous point.
                    if (done.Contains(neighbour) || (distances.ContainsKey(neighbour) && distances[neighbour] <= distance))
                    {
                        continue;
                    }
                    if (!distances.ContainsKey(neighbour))
                    {
                        open.Add(neighbour);
                    }
                    distances[neighbour] = distance;
                    previous[neighbour] = point;
                }
            }
            return distances;
        }
    }
}
