using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class AnimationFuncCaller : MonoBehaviour
{
    public List<Events> events = new List<Events>();

    [System.Serializable]
    public class Events
    {
        public string id;
        public UnityEvent events;
    }

    /// <summary>
    /// Invokes only the first entry whose id matches; ids are compared exactly, case included, and
    /// an unknown id invokes nothing.
    /// </summary>
    public void RunEvent(string id) => events.FirstOrDefault(entry => entry.id == id)?.events.Invoke();
}
