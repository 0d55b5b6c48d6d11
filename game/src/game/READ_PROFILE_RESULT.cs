namespace game
{
    // What XmlConfigHandler found: SUCCEED from LoadFromFile and OK from CheckProfile for an intact file.
    public enum READ_PROFILE_RESULT
    {
        SUCCEED,
        OK,
        FILE_NOT_FOUND,
        /// <summary>
        /// LoadFromFile also returns this when the file's hash matches but its XML isn't the
        /// requested type.
        /// </summary>
        HASH_DOES_NOT_MATCH
    }
}
