namespace AssetbundleEditor
{
    /// <summary>
    /// The object tags of a bundle. ScenePathInit makes each name a project tag, with '_' shown as
    /// ' '. Asphalt comes first, so a new mesh entry starts as road surface.
    /// </summary>
    public enum BundleObjectTag
    {
        // Road surface; SceneEditor.SetViewPoint puts the ego start pose only on it.
        Asphalt,
        // Obstacle models (ObjectEditor).
        Obstacle,
    }
}
