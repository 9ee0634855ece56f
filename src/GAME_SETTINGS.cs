public static class GAME_SETTINGS
{
    /// <summary>
    /// The language that the UI prefabs are made for, the end of their names.
    /// </summary>
    public static string PrefabLanguageSuffix = "_EN";
}
