// Stand-in for Kronnect's Beautify image effect: nothing is rendered; the component holds its quality and switches.
using UnityEngine;

namespace BeautifyEffect
{
    public enum BEAUTIFY_QUALITY
    {
        BestQuality,
        BestPerformance
    }

    public class Beautify : MonoBehaviour
    {
        public BEAUTIFY_QUALITY quality = BEAUTIFY_QUALITY.BestQuality;
        public bool bloom;
        public bool lensDirt;
        public bool anamorphicFlares;
    }
}
