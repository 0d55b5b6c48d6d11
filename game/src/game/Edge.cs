namespace game
{
    // An edge of a level's waypoint graph (Graph.edges): the indices in Graph.points of the two points it joins.
    [System.Serializable]
    public class Edge
    {
        public int first;
        public int second;
    }
}
