namespace game
{
    // The index of PlayerControl's mode toggles; NORMAL is a new profile's difficulty.
    public enum DIFFICULTY_NAMES
    {
        NORMAL,
        MIDLE,
        HARD
    }
}
