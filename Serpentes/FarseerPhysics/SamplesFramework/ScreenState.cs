/*
 * Four screen states valued 0 to 3, so TransitionOn is the default value.
 */
namespace FarseerPhysics.SamplesFramework
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
