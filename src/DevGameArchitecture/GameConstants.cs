namespace DevGameArchitecture
{
    public static class GameConstants
    {
        /// <summary>
        /// Set to return to the menu's stage selection instead of the story panel. MainMenuManager
        /// reads it once and clears it.
        /// </summary>
        public static bool TO_NEXT_LEVEL;
    }
}
