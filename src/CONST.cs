using UnityEngine;

/// <summary>
/// Where the UI prefabs are loaded from, and the ratios that scale them from the 1024x768 screen they
/// are made for to the real one.
/// </summary>
public static class CONST
{
    public static eUIResourceLoader UI_LOADER_TYPE = eUIResourceLoader.ResourcesDirectory;

    public const string UI_PREFAB_BASE_RESOURCES_PATH = "UI/";

    public static string UI_PREFAB_BASE_LOCAL_PATH { get { return Application.streamingAssetsPath + "/"; } }

    public static string UI_PREFAB_BASE_STREAMING_PATH { get { return "file://" + Application.streamingAssetsPath + "/"; } }

    public static float WIDTH_RATIO { get { return Screen.width / 1024f; } }

    public static float HEIGHT_RATIO { get { return Screen.height / 768f; } }

    public static string GetResolutionText()
    {
        return Screen.width + "x" + Screen.height;
    }
}
