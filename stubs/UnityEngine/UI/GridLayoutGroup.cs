// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: a layout that would place its children in a
// grid. Layout does not run here; it is a component that can be switched off, as the game does.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
