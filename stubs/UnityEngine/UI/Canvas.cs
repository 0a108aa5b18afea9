// Stand-in for UnityEngine's Canvas and CanvasGroup (plain: values are kept, nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }
}
