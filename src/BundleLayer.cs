namespace AssetbundleEditor
{
    /// <summary>
    /// The layers of a bundle. Each value is the layer slot that ScenePathInit names.
    /// </summary>
    public enum BundleLayer
    {
        // Obstacle models (ObjectEditor).
        Obstacle = 13,
        // The BoxColl and BoxCollTrigger helper boxes (ObjectEditor).
        ObstacleBoxCollider = 28,
        // Meshes placed in a scene bundle (SceneEditor).
        SceneMesh = 31,
    }
}
