/// <summary>
/// Where the UI prefabs are loaded from: Resources, an asset bundle read from a local file, or an
/// asset bundle downloaded with WWW.
/// </summary>
public enum eUIResourceLoader
{
    ResourcesDirectory,
    StreamingDirectory,
    LocalAssetBundleDirectory
}
