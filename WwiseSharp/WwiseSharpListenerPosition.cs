/*
 * Plain data holder for a listener's position and its front and top orientation vectors, all zero
 * until set.
 */
namespace WwiseSharp
{
    public class WwiseSharpListenerPosition
    {
        public float Xposition;
        public float Yposition;
        public float Zposition;

        public float XorientationFront;
        public float YorientationFront;
        public float ZorientationFront;

        public float XorientationTop;
        public float YorientationTop;
        public float ZorientationTop;

        public WwiseSharpListenerPosition()
        {
        }
    }
}
