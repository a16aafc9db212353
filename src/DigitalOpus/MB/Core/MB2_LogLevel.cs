namespace DigitalOpus.MB.Core{
    /// <summary>
    /// LogLevels are also exposed as methods on MB_Utility so you can log from your scripts.
    /// </summary>
	public enum MB2_LogLevel{
        /// <summary>
        /// No logging will be generated from MeshBaker
        /// </summary>
	    none,
        /// <summary>
        /// only logs errors
        /// </summary>
	    error,
        /// <summary>
        /// shows warnings and errors
        /// </summary>
	    warn,
        /// <summary>
        /// the logger will produce a moderate amount of logging. It will log errors, warning
        /// and more information about what MeshBaker is doing.
        /// </summary>
	    info,  
        /// <summary>
        /// log errors, warnings, info, debug logs
        /// </summary>
	    debug,
        /// <summary>
        /// the logger will produce a lot of logging. Mainly it will log all the low level function
        /// calls that are made. This log level is useful for debuging Mesh Baker.
        /// </summary>
	    trace 
	}
}
