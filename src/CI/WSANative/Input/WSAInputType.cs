/*
 * Kind of device a raw input event came from: touch, pen or mouse.
 */
namespace CI.WSANative.Input
{
    /// <summary>
    /// Type of raw input source.
    /// </summary>
    public enum WSAInputType
    {
        Touch,
        Pen,
        Mouse
    }
}
