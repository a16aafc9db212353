using UnityEngine;

namespace DigitalOpus.MB.Core{
    /// <summary>
    ///  Algorithm options for packing textures
    /// </summary>
    public enum MB2_PackingAlgorithmEnum{
        /// <summary>
        /// Unity's built-in texture packing.
        /// </summary>
        UnitysPackTextures,
        /// <summary>
        /// The Mesh Baker texture packing algorithm.
        /// </summary>
        MeshBakerTexturePacker
    }
}
