// Stand-in for Unity UI's GridLayoutGroup, written for this project's scripts.
namespace UnityEngine.UI
{
    /// <summary>Lays its children out in a grid; here it only marks the parent viewers are put under.</summary>
    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
