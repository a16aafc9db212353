namespace DigitalOpus.MB.Core{
    /// <summary>
    /// Mesh Baker automatically validates that your combined meshes will work with the new texture arrays.
    /// 
    /// Each combined mesh will be checked to ensure that there is space to expand the UV rectangles 
    /// by a few pixels to avoid filtering edge artifacts after swapping out the material for
    /// one that uses texture arrays. If this test fails try:
    ///  1) using greater resolution for the source atlases or
    ///  2) turning off mipmaps, enabling 'fixOutOfBoundUVs' and baking again.
    ///  
    /// Validation comes at the cost of time required for bake. You can turn off validation entirely
    /// or turn off robust validation.  
    ///
    /// It is recommend that you use robust validation.
    /// </summary>
	public enum MB2_ValidationLevel{
        /// <summary>
        /// no texture arrays validation performed
        /// </summary>
	    none,
        /// <summary>
        /// Fast and slightly more permissive validation but is 
        /// not guaranteed. Does not require atlas textures to be uncompressed.
        /// </summary>
	    quick,
        /// <summary>
        /// Slow but robust validation of atlases. Requires that the atlases are uncompressed.
        /// </summary>
	    robust
	}
}
