/*
 * Tells whether a pointer event came from the mouse or from touch.
 */
namespace Rewired.Integration.UnityUI
{
    public enum PointerEventType
    {
        Mouse = 0,
        Touch = 1,
    }
}
