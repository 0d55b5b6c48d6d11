namespace MiniGame
{
    // Close and Open are at rest; Opening and Closing are asked for by a click or the desk;
    // Drop takes the card off the desk.
    public enum CardState
    {
        /// <summary>
        /// Close is the value of an unset card state.
        /// </summary>
        Close,
        Opening,
        Open,
        Closing,
        Drop
    }
}
