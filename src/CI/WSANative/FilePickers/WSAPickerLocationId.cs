namespace CI.WSANative.FilePickers
{
    /// <summary>
    /// Locations to use when creating the file picker.
    /// </summary>
    public enum WSAPickerLocationId
    {
        // Specifies the user's documents library.
        DocumentsLibrary,

        // Specifies the computer folder in File Explorer.
        ComputerFolder,

        // Specifies the user's desktop folder.
        Desktop,

        // Specifies the user's downloads folder.
        Downloads,

        // Specifies the HomeGroup folder in File Explorer.
        HomeGroup,

        // Specifies the user's music library.
        MusicLibrary,

        // Specifies the user's pictures library.
        PicturesLibrary,

        // Specifies the user's videos library.
        VideosLibrary
    }
}
