// Stand-in for the UI rounded-corners package (Nobi.UiRoundedCorners): the image's four corner radii in r.
using UnityEngine;

namespace Nobi.UiRoundedCorners
{
    public class ImageWithIndependentRoundedCorners : MonoBehaviour
    {
        public Vector4 r;
    }
}
