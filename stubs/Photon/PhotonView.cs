// Stands in for PUN's PhotonView (a networked object's identity, owner and RPCs) and the GetPhotonView() extension.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour {
	public int ownerId;
	public object[] instantiationData;
	[SerializeField] internal bool instantiated;
	[SerializeField] internal int id;

	public int viewID {
		get { return id; }
		set {
			PhotonView old;
			if (id != 0 && PhotonNetwork.views.TryGetValue(id, out old) && ReferenceEquals(old, this)) PhotonNetwork.views.Remove(id);
			id = value;
			if (id != 0) PhotonNetwork.views[id] = this;
		}
	}

	public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }
	public bool isMine {
		// a room object (no owner) belongs to the master client
		get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
	}

	// A scene view gets the next scene id; an instantiated one arrives with its id.
	void Awake() {
		viewID = id != 0 ? id : ++PhotonNetwork.lastSceneViewId;
	}

	void OnDestroy() {
		PhotonView v;
		if (id != 0 && PhotonNetwork.views.TryGetValue(id, out v) && ReferenceEquals(v, this)) PhotonNetwork.views.Remove(id);
	}

	public static PhotonView Find(int viewID) {
		PhotonView v;
		return PhotonNetwork.views.TryGetValue(viewID, out v) && v != null ? v : null;
	}

	public void RequestOwnership() {
		if (PhotonNetwork.room != null) ownerId = PhotonNetwork.player.ID;
	}

	// Targets that include this client run here: at once, or with the next messages when sent via the server.
	// Others and OthersBuffered reach only the other clients, which run nothing.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		if (PhotonNetwork.room == null) {
			Debug.LogWarning("RPC " + methodName + " dropped: RPCs can only be sent in a room.");
			return;
		}
		object[] args = parameters ?? new object[0];
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
		switch (target) {
			case PhotonTargets.All:
			case PhotonTargets.AllBuffered:
				Execute(methodName, args, info);
				break;
			case PhotonTargets.AllViaServer:
			case PhotonTargets.AllBufferedViaServer:
				PhotonNetwork.Post(() => { if (this != null) Execute(methodName, args, info); });
				break;
			case PhotonTargets.MasterClient:
				if (PhotonNetwork.isMasterClient) Execute(methodName, args, info);
				break;
		}
	}

	// Calls every [PunRPC] method of that name on the object's components whose parameters fit the arguments
	// (optionally followed by a PhotonMessageInfo); an IEnumerator result runs as a coroutine of its component.
	void Execute(string methodName, object[] args, PhotonMessageInfo info) {
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>()) {
			for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] call = args;
					if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) {
						call = new object[args.Length + 1];
						args.CopyTo(call, 0);
						call[args.Length] = info;
					} else if (ps.Length != args.Length) continue;
					found = true;
					if (!Fits(ps, call)) {
						Debug.LogError("RPC " + methodName + " on " + mb.GetType().Name + ": the arguments do not fit its parameters.");
						continue;
					}
					object result;
					try {
						result = m.Invoke(mb, call);
					} catch (TargetInvocationException e) {
						Debug.LogException(e.InnerException);
						continue;
					}
					IEnumerator routine = result as IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				}
			}
		}
		if (!found) Debug.LogError("PhotonView " + id + " (" + name + ") has no [PunRPC] method " + methodName + " taking " + args.Length + " arguments.");
	}

	static bool Fits(ParameterInfo[] ps, object[] args) {
		for (int i = 0; i < ps.Length; i++) {
			Type t = ps[i].ParameterType;
			if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}
}

namespace UnityEngine {
	public static class PhotonGameObjectExtensions {
		public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
	}
}
