// Stands in for the game engine's API: Transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		protected internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value.normalized; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position {
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = (par == null ? value : Quaternion.Inverse(par.rotation) * value).normalized; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p) {
			p = lp + lr * Vector3.Scale(ls, p);
			return par == null ? p : par.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (par != null) p = par.InverseTransformPoint(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = lr * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == par) return;
			for (Transform t = p; t != null; t = t.par) if (t == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			}
			EngineHost.SyncTree(go);
		}
		public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		public Transform Find(string path) {
			Transform cur = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform k in cur.kids) if (k.name == part) { next = k; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public void DetachChildren() { foreach (Transform k in kids.ToArray()) k.SetParent(null, true); }
		/// <summary>
		/// A root transform keeps its place here, whereas Unity reorders it among the scene's root
		/// objects.
		/// </summary>
		public void SetSiblingIndex(int index) {
			if (par == null) return;
			par.kids.Remove(this);
			par.kids.Insert(Mathf.Clamp(index, 0, par.kids.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
	}
}
