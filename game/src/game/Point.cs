using System.Collections.Generic;
using UnityEngine;

namespace game
{
    // A waypoint of the level: where it is, the points an edge joins it to, and its property
    // ("" for a plain point; e.g. "isHome_WAITER", "isPortal").
    public class Point
    {
        public readonly Vector3 position;
        public readonly string property;
        public readonly List<Point> neighbours = new List<Point>();

        public Point(GraphVertice vertice)
        {
            position = vertice.point;
            // A missing property becomes "", so People can check property.Length without a null
            // test.
            property = vertice.property ?? "";
        }
    }
}
