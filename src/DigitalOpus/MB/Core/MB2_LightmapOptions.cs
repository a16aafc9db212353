using UnityEngine;

namespace DigitalOpus.MB.Core{
    /// <summary>
    /// Options for how MeshBaker should deal with lightmaps.
    /// </summary>
	public enum MB2_LightmapOptions{
    /// <summary>
    /// Preserve the current lightmapping. This option will skip lightmap combining.
    /// Materials that were lightmapped will still be lightmapped.
    /// </summary>
	    preserve_current_lightmapping, // must be && mesh has UV2 && mat has the _LIGHTMAP property
    /// <summary>
    /// UV2 from the meshes will be ignored. Lightmaps will not be combined. 
    /// </summary>
	    ignore_UV2,
    /// <summary>
    /// UV2 from the meshes will be copied unchanged. Lightmaps will not be combined.
    /// </summary>
	    copy_UV2_unchanged,
    /// <summary>
    /// New uv2 layout for lightmaps will be calculated.
    /// Lightmaps will be combined.
    /// </summary>
	    generate_new_UV2_layout
	}
}
