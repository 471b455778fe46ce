// Stand-in for Unity's UI raycasting (RectTransform, GraphicRaycaster, PointerEventData, RaycastResult): a point hits the active graphics whose rectangle, centred on their position, holds it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A UI object's transform: made by naming it among the components, new GameObject(name, typeof(RectTransform)).</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // Pivot and anchors are not modelled: the rectangle is centred on the position
        internal bool Contains(Vector2 point)
        {
            Vector3 c = position;
            Vector3 s = lossyScale;
            // Rotation is ignored as well; Unity tests the rotated rectangle.
            return Mathf.Abs(point.x - c.x) <= sizeDelta.x * 0.5f * Mathf.Abs(s.x) && Mathf.Abs(point.y - c.y) <= sizeDelta.y * 0.5f * Mathf.Abs(s.y);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>Adds the active raycast-target graphics under this object (with a RectTransform) that hold the
        /// pointer's position, the last drawn (lowest in the hierarchy) first.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                if (graphics[i].isActiveAndEnabled && graphics[i].raycastTarget && graphics[i].transform is RectTransform rt && rt.Contains(eventData.position))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = graphics[i].gameObject });
                }
            }
        }
    }
}
