// Stand-in for the Unity UI package (UnityEngine.UI): graphics with a colour and a sprite.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The UI input of a scene.</summary>
    public class EventSystem : MonoBehaviour { }
}
