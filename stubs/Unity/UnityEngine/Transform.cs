// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy of a GameObject with its
// position, rotation and scale (world position = parent's position + local position).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        internal Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        internal Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 position
        {
            // Only the parent's position is added, so the parent's rotation and scale neither turn
            // nor stretch the child's offset here, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>
        /// Write-only in this stub, unlike Unity, where eulerAngles can also be read.
        /// </summary>
        public Vector3 eulerAngles
        {
            set { rotation = Quaternion.Euler(value); }
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            rotation = worldRotation;
            if (gameObject != null) foreach (GameObject g in Descendants()) Engine.Refresh(g);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Mathf.Min(index, parentTransform.children.Count), this);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        /// <summary>This object and all below it, depth first.</summary>
        internal IEnumerable<GameObject> Descendants()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
                foreach (GameObject g in child.Descendants()) yield return g;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Just the x and y of localPosition here, unlike Unity, where it is the pivot's offset
        /// from the anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal void CopyLayout(RectTransform other)
        {
            pivot = other.pivot;
        }
    }
}
