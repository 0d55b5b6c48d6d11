namespace game
{
    public enum BUILD_LANG
    {
        ENG,
        RUS,
        DCH,
        KOR
    }
}
