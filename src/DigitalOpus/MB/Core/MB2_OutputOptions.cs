namespace DigitalOpus.MB.Core{
    /// <summary>
    /// Options for how MeshBaker should save its output.
    /// </summary>
	public enum MB2_OutputOptions{
        /// <summary>
        /// Output combined mesh will be assigned to the mesh.sharedMesh of a mesh GameObject.
        /// </summary>
        bakeIntoSceneObject,
        /// <summary>
        /// Combined meshes saved as assets. Not as sub-assets, but as stand-alone
        /// assets. This allows the mesh output of the bake 
        /// to be instanced into a scene by many mesh renderers. This is useful for baking an atlased mesh once
        /// and then having multiple mesh renderers refer to it.
        /// </summary>
		bakeMeshAssetsInPlace,
        /// <summary>
        /// Create a prefab containing mesh baker game objects.
        /// </summary>
		bakeIntoPrefab
	}
}
