namespace CI.WSANative.Mapping
{
    /// <summary>
    /// Map interaction mode.
    /// </summary>
    public enum WSAMapInteractionMode
    {
        /// <summary>
        /// Mode that disables the ability for map controls to be changed.
        /// </summary>
        Disabled,

        /// <summary>
        /// Mode that allows the ability for map controls to be changed only via gestures.
        /// </summary>
        GestureOnly,

        /// <summary>
        /// Mode that allows the ability for mpa controls to be changed via gestures and XAML controls.
        /// </summary>
        GestureAndControl
    }
}
