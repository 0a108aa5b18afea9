// Stand-in for UnityEngine's Light (plain: values are kept, nothing is lit).
namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public float intensity = 1, range = 10, spotAngle = 30;
        public LightShadows shadows;
    }
}
