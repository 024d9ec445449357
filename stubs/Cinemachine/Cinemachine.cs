// Stand-in for the Cinemachine package: the brain makes the highest-priority virtual camera live, puts its camera
// at that pose, and reports a two-second blend when the live camera changes.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        public int Priority { get; set; } = 10;
        public string Name => name;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        private const float BlendTime = 2f;
        private float blendRemaining;

        public ICinemachineCamera ActiveVirtualCamera { get; private set; }
        public bool IsBlending => blendRemaining > 0f;

        private void LateUpdate()
        {
            if (blendRemaining > 0f) blendRemaining -= Time.deltaTime;
            CinemachineVirtualCamera live = FindObjectsOfType<CinemachineVirtualCamera>()
                .Where(c => c.enabled)
                .OrderByDescending(c => c.Priority)
                .FirstOrDefault();
            if (live == null) return;
            if (ActiveVirtualCamera != null && !ReferenceEquals(ActiveVirtualCamera, live)) blendRemaining = BlendTime;
            ActiveVirtualCamera = live;
            transform.position = live.transform.position;
            transform.rotation = live.transform.rotation;
        }
    }
}
