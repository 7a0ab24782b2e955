/*
 * Moves a VR cursor object with the mouse, scaled by xSens and ySens, and publishes its position
 * to VRInputModule every frame. Trigger enter and exit pass pointer enter and exit for the touched
 * object and store or clear the collider, so a left click in Update submits only while a collider
 * is stored.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens;
        public float ySens;

        private Collider currentCollider;

        // Update is called once per frame
        void Update()
        {
            Vector3 position;
            position.x = Input.mousePosition.x * xSens;
            position.y = Input.mousePosition.y * ySens - 1;
            position.z = transform.position.z;
            transform.position = position;

            VRInputModule.cursorPosition = transform.position;

            if (Input.GetMouseButtonDown(0) && currentCollider)
            {
                VRInputModule.PointerSubmit(currentCollider.gameObject);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }

        void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            currentCollider = null;
        }
    }
}
