/*
 * Numbers the three mouse buttons, left, right and middle, from zero.
 */
namespace CameraController
{
    internal enum MouseButtonDown
    {
        MBD_LEFT = 0x00,
        MBD_RIGHT = 0x01,
        MBD_MIDDLE = 0x02,
    };
}
