// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): HorizontalScrollSnap, which the game only holds a reference to.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour { }
}
