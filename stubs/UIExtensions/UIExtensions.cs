// Stand-in for the Unity UI Extensions components the scripts use (UnityEngine.UI.Extensions):
// VRInputModule (cursor position and pointer messages), SoftMaskScript (CutOff), CooldownButton
// (a cooldown timer).
namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : MonoBehaviour
    {
        public static Vector3 cursorPosition;

        public static void PointerEnter(GameObject obj)
        {
            Send(obj, "enter", "OnPointerEnter");
        }

        public static void PointerExit(GameObject obj)
        {
            Send(obj, "exit", "OnPointerExit");
        }

        public static void PointerSubmit(GameObject obj)
        {
            Send(obj, "submit", "OnSubmit");
        }

        static void Send(GameObject obj, string what, string message)
        {
            Debug.Log("[vr] " + what + " " + obj.name);
            obj.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class SoftMaskScript : MonoBehaviour
    {
        public float CutOff;
    }

    // CooldownTimeElapsed runs up from 0 to CooldownTimeout while the component is active.
    public class CooldownButton : MonoBehaviour
    {
        public float CooldownTimeout;
        public float CooldownTimeElapsed;

        void Update()
        {
            CooldownTimeElapsed = Mathf.Min(CooldownTimeElapsed + Time.deltaTime, CooldownTimeout);
        }
    }
}
