/*
 * Names five mouse buttons, valued 0 to 4 in declared order.
 */
namespace FarseerPhysics.SamplesFramework
{
    public enum MouseButtons
    {
        LeftButton,
        MiddleButton,
        RightButton,
        ExtraButton1,
        ExtraButton2
    }
}
