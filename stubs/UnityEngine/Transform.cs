// Stand-in for UnityEngine.Transform: the parent/child hierarchy and local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }

		internal Transform()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentInternal(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive)
			{
				Engine.Activate(gameObject);
			}
			else if (wasActive && !isActive)
			{
				Engine.Deactivate(gameObject);
			}
		}

		internal void SetParentInternal(Transform parent)
		{
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
			}
			parentValue = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null)
				{
					t = t.parentValue;
				}
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public int GetSiblingIndex()
		{
			// A root always gives 0 here, whereas Unity gives it its order among the scene's root
			// objects.
			return parentValue != null ? parentValue.children.IndexOf(this) : 0;
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentValue)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 position
		{
			get { return parentValue != null ? parentValue.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentValue != null ? parentValue.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentValue != null ? parentValue.rotation * localRotation : localRotation; }
			set { localRotation = parentValue != null ? Quaternion.Inverse(parentValue.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentValue != null ? Vector3.Scale(parentValue.lossyScale, localScale) : localScale; }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
