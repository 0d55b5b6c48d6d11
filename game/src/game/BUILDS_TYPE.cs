namespace game
{
    [System.Flags]
    public enum BUILDS_TYPE
    {
        COLLECTORS_EDITION = 1,
        MAP_CHEATS = 2
    }
}
