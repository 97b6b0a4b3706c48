// Stand-in for Unity's Transform (UnityEngine): a hierarchy of local positions, rotations and
// scales, with world values and matrices derived through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform Parent;
		internal List<Transform> Children = new List<Transform>();

		internal void SetLocal(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Parent = parent;
			if (parent != null)
				parent.Children.Add(this);
			localPosition = position;
			localRotation = rotation;
			localScale = scale;
		}

		/// <summary>Setting the parent keeps the world position and rotation, as Unity does.</summary>
		public Transform parent
		{
			get { return Parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (Parent != null)
					Parent.Children.Remove(this);
				// Only position and rotation are restored below, so localScale is kept and the
				// world scale changes with the new parent, unlike Unity, which adjusts the scale
				// too.
				Parent = value;
				if (value != null)
					value.Children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return Parent == null ? local : Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return Parent == null ? localPosition : Parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = Parent == null ? value : Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
			set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
		}

		/// <summary>
		/// Per-axis product that ignores parent rotation, unlike Unity's lossyScale.
		/// </summary>
		public Vector3 lossyScale { get { return Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition != position)
				rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}
}
