// Stand-in for Unity's Transform and RectTransform (UnityEngine): hierarchy, sibling order, local/world position, rotation, scale, and the rect maths of UI objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localEuler;
		internal Vector3 localScale_ = Vector3.one;

		internal Transform()
		{
		}

		// ---- hierarchy ----
		public Transform parent
		{
			get { return parentT; }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentT != null)
				{
					t = t.parentT;
				}
				return t;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			SetParentNoNotify(p, worldPositionStays);
			gameObject.NotifyActivation();
		}

		internal void SetParentNoNotify(Transform p, bool worldPositionStays)
		{
			if (p == parentT)
			{
				return;
			}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (parentT != null)
			{
				parentT.children.Remove(this);
			}
			else
			{
				Engine.roots.Remove(gameObject);
			}
			parentT = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			else
			{
				gameObject.inScene = true;
				Engine.roots.Add(gameObject);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public void SetSiblingIndex(int index)
		{
			if (parentT == null)
			{
				Engine.roots.Remove(gameObject);
				Engine.roots.Insert(System.Math.Clamp(index, 0, Engine.roots.Count), gameObject);
				return;
			}
			parentT.children.Remove(this);
			parentT.children.Insert(System.Math.Clamp(index, 0, parentT.children.Count), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		// ---- position, rotation, scale ----
		public virtual Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set
			{
				localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
				localEuler = localRot.eulerAngles;
			}
		}

		public Vector3 localEulerAngles
		{
			get { return localEuler; }
			set
			{
				localEuler = value;
				localRot = Quaternion.Euler(value);
			}
		}

		public Vector3 eulerAngles
		{
			get { return parentT == null ? localEuler : rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return localScale_; }
			set { localScale_ = value; }
		}

		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale_ : Vector3.Scale(parentT.lossyScale, localScale_); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Rotate(Vector3 eulers)
		{
			// Adds to the stored local Euler angles; Unity instead multiplies the local rotation
			// by Quaternion.Euler(eulers), which can differ when several axes turn.
			localEulerAngles = localEuler + eulers;
		}

		internal virtual void CopyFrom(Transform o)
		{
			localPos = o.localPos;
			localRot = o.localRot;
			localEuler = o.localEuler;
			localScale_ = o.localScale_;
		}
	}

	// Every object's transform. localPosition follows anchoredPosition from the anchors, all at the centre of the parent's rect.
	public sealed class RectTransform : Transform
	{
		Vector2 anchored;
		Vector2 sizeDelta_ = new Vector2(100f, 100f);
		Vector2 pivot_ = new Vector2(0.5f, 0.5f);

		Vector2 AnchorRef
		{
			get
			{
				if (parentT == null)
				{
					return Vector2.zero;
				}
				Rect p = ((RectTransform)parentT).rect;
				return new Vector2(p.x + p.width * 0.5f, p.y + p.height * 0.5f);
			}
		}

		public override Vector3 localPosition
		{
			get
			{
				Vector2 p = AnchorRef + anchored;
				return new Vector3(p.x, p.y, localPos.z);
			}
			set
			{
				anchored = new Vector2(value.x, value.y) - AnchorRef;
				localPos = new Vector3(0f, 0f, value.z);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return anchored; }
			set { anchored = value; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDelta_; }
			set { sizeDelta_ = value; }
		}

		public Vector2 pivot
		{
			get { return pivot_; }
			set { pivot_ = value; }
		}

		// A root Canvas covers the screen.
		public Rect rect
		{
			get
			{
				bool canvasRoot = parentT == null && gameObject != null && gameObject.components.Exists(c => c.GetType().Name == "Canvas");
				Vector2 size = canvasRoot ? new Vector2(Screen.width, Screen.height) : sizeDelta_;
				return new Rect(-pivot_.x * size.x, -pivot_.y * size.y, size.x, size.y);
			}
		}

		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			RectTransform r = (RectTransform)o;
			anchored = r.anchored;
			sizeDelta_ = r.sizeDelta_;
			pivot_ = r.pivot_;
		}
	}
}
