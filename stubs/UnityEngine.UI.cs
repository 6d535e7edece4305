// Stand-in for Unity's UI (UnityEngine.UI): the Image that the game's scripts colour and give sprites.
namespace UnityEngine.UI {

    public class Image : MonoBehaviour {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }
}
