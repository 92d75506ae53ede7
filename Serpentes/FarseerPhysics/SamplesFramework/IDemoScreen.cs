/*
 * Contract for screens that return a title string and a details string.
 */
namespace FarseerPhysics.SamplesFramework
{
    public interface IDemoScreen
    {
        string GetTitle();
        string GetDetails();
    }
}
