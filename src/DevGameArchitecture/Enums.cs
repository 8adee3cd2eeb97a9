namespace DevGameArchitecture
{
    public enum SoundsEnum
    {
        Button
    }

    public enum PlayerTransformation
    {
        LizardToDrone,
        DroneToLizard
    }

    public enum NonConsumableWeaponTypes
    {
        OneTimeRocketBullet,
        RocketLauncher
    }

    public enum ObjectiveType
    {
        TotalKills,
        DroneKills,
        LizardKills,
        MiniGunKills,
        RocketLauncherKills
    }

    /// <summary>
    /// 0-based: LevelsHandler saves (int)value + 1 as the chapter.
    /// </summary>
    public enum eChapters
    {
        Chapter01,
        Chapter02
    }

    /// <summary>
    /// 0-based: LevelsHandler saves (int)value + 1 as the stage.
    /// </summary>
    public enum eChapterStage
    {
        Stage01,
        Stage02,
        Stage03,
        Stage04,
        Stage05
    }

    public enum ExerciseTypeEnum
    {
        Walking,
        Running
    }
}
