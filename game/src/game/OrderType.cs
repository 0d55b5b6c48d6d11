namespace game
{
    // An order's make-up: value = hard * 8 + simple (ClientQueue: how many hard and simple resources;
    // HardTutorialClientQueue: the 1-based index of the hard and of the simple resource, 0 for none).
    public enum OrderType
    {
        None = 0,
        /// <summary>
        /// One simple resource and no hard one: 0 * 8 + 1.
        /// </summary>
        Simple1 = 1
    }
}
