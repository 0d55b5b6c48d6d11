// Stand-in for Unity's UnityEngine.Camera: a scene's camera object, found by its "MainCamera" tag
// and handed to a Canvas. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
