// Stand-in for Unity's standard assets: the cross-platform virtual joystick and the first-person
// controller on "FPSController", which moves its CharacterController by the joystick's axes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string name) { return axes.ContainsKey(name) ? axes[name] : 0; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    using UnityStandardAssets.CrossPlatformInput;

    public class FirstPersonController : MonoBehaviour
    {
        public float walkSpeed = 5;
        bool stopped;

        /// <summary>
        /// Unity's controller moves in FixedUpdate with gravity and jumping; this stub only walks
        /// by the axes in Update.
        /// </summary>
        void Update()
        {
            Vector3 move = transform.forward * CrossPlatformInputManager.GetAxis("Vertical") + transform.right * CrossPlatformInputManager.GetAxis("Horizontal");
            GetComponent<CharacterController>().Move(stopped ? Vector3.zero : move * walkSpeed * Time.deltaTime);
        }

        void StopController() { stopped = true; }
        void RunController() { stopped = false; }
    }
}
