namespace CI.WSANative.Dialogs
{
    /// <summary>
    /// Where to position a popup menu.
    /// </summary>
    public enum WSAPopupMenuPlacement
    {
        /// <summary>
        /// Appear centered above the control.
        /// </summary>
        Above,

        /// <summary>
        /// Appear centered below the control. If there is not enough view space below the element to display it in its entirety, it will appear centered above.
        /// </summary>
        Below,

        /// <summary>
        /// Appear left of the control.
        /// </summary>
        Left, 

        /// <summary>
        /// Appear right of the control.
        /// </summary>
        Right
    }
}
