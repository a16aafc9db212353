namespace CI.WSANative.FilePickers
{
    /// <summary>
    /// Specifies how file items are to be displayed.
    /// </summary>
    public enum WSAPickerViewMode
    {
        // Specifies that file items are to be displayed in a vertical list.
        List,

        // Specifies that file items are to be displayed as icons only.
        Thumbnail
    }
}
