// Stand-in for UnityEngine's ParticleSystem and legacy ParticleEmitter (plain: nothing is emitted).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren) { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;

        public void Emit(int count) { }
    }
}
