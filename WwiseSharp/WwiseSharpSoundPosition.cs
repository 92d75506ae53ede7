/*
 * A sound position as three coordinates, zero until set.
 */
namespace WwiseSharp
{
    public class WwiseSharpSoundPosition
    {
        public float Xposition;
        public float Yposition;
        public float Zposition;

        public WwiseSharpSoundPosition()
        {
        }
    }
}
