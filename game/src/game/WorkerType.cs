namespace game
{
    // Who answers a click. The names build waypoint properties ("isHome_" + name: where that worker rests).
    public enum WorkerType
    {
        CLICK = 0, // in a client place's order: the place's own worker type
        /// <summary>
        /// The fallback for a type without its own worker in Worker.AddTarget.
        /// </summary>
        HERO,
        WAITER,
        BROTHER
    }
}
