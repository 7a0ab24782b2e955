// Stand-in for the Unity engine's UI: CanvasGroup (alpha clamped to 0..1) and UnityEngine.UI's
// Graphic, Text (preferredWidth estimated at 20 px a character) and Image (fillAmount clamped to
// 0..1). Adding a Graphic gives its object a RectTransform. Nothing is drawn.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float alpha_ = 1f;

        public float alpha { get { return alpha_; } set { alpha_ = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";

        public float preferredWidth { get { return (text ?? "").Length * 20f; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float fillAmount_ = 1f;

        public float fillAmount { get { return fillAmount_; } set { fillAmount_ = Mathf.Clamp01(value); } }
    }
}
