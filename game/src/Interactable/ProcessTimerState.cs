namespace Interactable
{
    // ProcessTimer's stages in the order State++ walks them; a click works only while STEADY.
    public enum ProcessTimerState
    {
        /// <summary>
        /// IDLE is the first value, so an unset state reads as IDLE.
        /// </summary>
        IDLE,
        WARMING_UP,
        STEADY,
        COOL_DOWN
    }
}
