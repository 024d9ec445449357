// Stand-in for the render pipeline packages (UnityEngine.Rendering and its HighDefinition pipeline): a volume's
// profile holds its components and their values (nothing is rendered).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile { get; set; }
    }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components { get; } = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class VolumeComponent : Object
    {
        public bool active { get; set; } = true;
    }

    public class ClampedFloatParameter
    {
        /// <summary>
        /// Stores any value as given, whereas the render pipeline's ClampedFloatParameter clamps
        /// its value to its min and max.
        /// </summary>
        public float value { get; set; }
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter saturation { get; } = new ClampedFloatParameter();
        public ClampedFloatParameter contrast { get; } = new ClampedFloatParameter();
    }
}
