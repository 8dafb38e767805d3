// Stand-in for the Unity engine (a host that no registry serves): objects, components, messages,
// coroutines and the frame loop, in a plain form that lets the game's scripts run. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Advertisements;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		internal bool destroyed;
		public string name;

		/// <summary>
		/// Destruction happens at once here; Unity only marks the object and destroys it after the
		/// current Update loop, so later code in that frame still finds it.
		/// </summary>
		public static void Destroy(Object o) {
			if (o is GameObject g) g.destroy();
			else if (o is Component c) c.gameObject.remove(c);
		}

		public static void DontDestroyOnLoad(Object o) {
			((GameObject)o).kept = true;
		}

		public static GameObject Instantiate(GameObject original, Transform parent) {
			GameObject copy = original.copy(parent);
			copy.wake();
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Component => Host.live<T>().ToArray();

		static bool dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => dead(a) ? dead(b) : !dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			attach(transform);
			Host.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal IEnumerable<GameObject> tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.tree()));

		internal IEnumerable<MonoBehaviour> behaviours => components.OfType<MonoBehaviour>().ToList();

		/// <summary>
		/// No OnEnable or OnDisable is sent here, while Unity sends them when activation changes;
		/// deactivating does stop the coroutines below, as in Unity.
		/// </summary>
		public void SetActive(bool value) {
			if (value == activeSelf) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (value) wake();
			else if (was) foreach (GameObject g in tree()) foreach (MonoBehaviour b in g.behaviours) b.StopAllCoroutines();
		}

		internal void wake() {
			foreach (GameObject g in tree().ToList())
				foreach (MonoBehaviour b in g.behaviours)
					if (!b.destroyed && !b.awoken && g.activeInHierarchy) {
						b.awoken = true;
						b.call("Awake", null);
					}
		}

		internal void attach(Component c) {
			c.gameObject = this;
			c.name = name;
			components.Add(c);
		}

		internal void remove(Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour b) b.StopAllCoroutines();
			components.Remove(c);
		}

		internal void destroy() {
			foreach (GameObject g in tree().ToList()) {
				g.destroyed = true;
				foreach (Component c in g.components.ToList()) g.remove(c);
				Host.objects.Remove(g);
			}
			transform.parent = null;
		}

		/// <summary>
		/// Components are shallow copies, so a field pointing at another component of the original
		/// keeps pointing there; Unity's Instantiate redirects such references inside the copied
		/// hierarchy to the copies.
		/// </summary>
		internal GameObject copy(Transform parent) {
			GameObject g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			g.transform.localPosition = transform.localPosition;
			g.transform.rotation = transform.rotation;
			g.transform.parent = parent;
			foreach (Component c in components.Where(c => c != transform)) g.attach(c.clone());
			foreach (Transform child in transform.children) child.gameObject.copy(g.transform);
			return g;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			attach(c);
			if (c is MonoBehaviour && activeInHierarchy) wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Matches whole names only; Unity's GameObject.Find also accepts a slash path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		internal int send(string method, object value, bool broadcast) {
			int n = 0;
			foreach (GameObject g in broadcast ? tree().Where(g => g.activeInHierarchy).ToList() : new List<GameObject> { this })
				foreach (MonoBehaviour b in g.behaviours) n += b.call(method, value);
			return n;
		}

		void message(string method, object value, SendMessageOptions options, bool broadcast) {
			if (send(method, value, broadcast) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			message(method, value, options, false);
		}

		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			message(method, value, options, true);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		internal virtual Component clone() {
			Component c = (Component)MemberwiseClone();
			c.gameObject = null;
			return c;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(method, value, options);
		}

		public void BroadcastMessage(string method, SendMessageOptions options) {
			gameObject.BroadcastMessage(method, null, options);
		}
	}

	public class Transform : Component {
		Transform parent_;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation;

		public Transform parent {
			get { return parent_; }
			set {
				parent_?.children.Remove(this);
				parent_ = value;
				value?.children.Add(this);
			}
		}

		/// <summary>
		/// Only offsets add up; Unity's position also applies each parent's rotation and scale.
		/// </summary>
		public Vector3 position => parent_ == null ? localPosition : parent_.position + localPosition;

		public void Translate(Vector3 v) {
			localPosition = localPosition + rotation * v;
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal class Routine {
			public IEnumerator steps;
			public string name;
			public float at;
			public int frame;
			public bool done;
		}

		internal bool awoken, started;
		internal List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal override Component clone() {
			MonoBehaviour b = (MonoBehaviour)base.clone();
			b.awoken = b.started = false;
			b.routines = new List<Routine>();
			return b;
		}

		static MethodInfo[] find(Type type, string name) {
			if (!methods.TryGetValue((type, name), out MethodInfo[] found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		object invoke(MethodInfo m, object value) {
			try {
				return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal int call(string method, object value) {
			int n = 0;
			foreach (MethodInfo m in find(GetType(), method)) {
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0 || (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value))) {
					invoke(m, value);
					n++;
				}
			}
			return n;
		}

		public void StartCoroutine(IEnumerator steps) {
			start(steps, null);
		}

		public void StartCoroutine(string method, object value = null) {
			start((IEnumerator)invoke(find(GetType(), method)[0], value), method);
		}

		void start(IEnumerator steps, string method) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine " + method + " couldn't be started: " + name + " is inactive");
				return;
			}
			Routine r = new Routine { steps = steps, name = method };
			routines.Add(r);
			step(r);
		}

		internal void step(Routine r) {
			if (!r.steps.MoveNext()) {
				r.done = true;
			} else {
				r.frame = Host.frameCount;
				// Only WaitForSeconds delays. Any other yielded value, a nested IEnumerator
				// included, just resumes on a later frame, whereas Unity runs a yielded coroutine
				// to its end first.
				r.at = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			}
			if (r.done) routines.Remove(r);
		}

		public void StopCoroutine(string method) {
			foreach (Routine r in routines.Where(r => r.name == method).ToList()) {
				r.done = true;
				routines.Remove(r);
			}
		}

		public void StopAllCoroutines() {
			foreach (Routine r in routines) r.done = true;
			routines.Clear();
		}
	}

	/// <summary>
	/// The engine's frame loop (stand-in only): Start, Update, coroutines, animator clip ends, then
	/// 2D triggers, for the objects active in the hierarchy.
	/// </summary>
	public static class Host {
		internal static List<GameObject> objects = new List<GameObject>();
		static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
		public static int frameCount;
		/// <summary>Builds the scene of the given name; SceneManager.LoadScene calls it.</summary>
		public static Action<string> buildScene;

		public static void clear() {
			foreach (GameObject g in objects.ToList()) g.destroy();
			touching.Clear();
			Time.time = Time.deltaTime = 0;
			PlayerPrefs.DeleteAll();
			Application.isMobilePlatform = false;
			Application.openedURL = null;
			Advertisement.shown = 0;
		}

		internal static List<T> live<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

		static bool on(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		public static void frame(float dt) {
			frameCount++;
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (MonoBehaviour b in live<MonoBehaviour>())
				if (!b.started && on(b)) {
					b.started = true;
					b.call("Start", null);
				}
			foreach (MonoBehaviour b in live<MonoBehaviour>())
				if (b.started && on(b)) b.call("Update", null);
			foreach (MonoBehaviour b in live<MonoBehaviour>())
				foreach (MonoBehaviour.Routine r in b.routines.ToList())
					if (!r.done && r.frame < frameCount && Time.time >= r.at && b.gameObject.activeInHierarchy) b.step(r);
			foreach (Animator a in live<Animator>())
				if (on(a)) a.advance(dt);
			triggers();
		}

		/// <summary>
		/// Any two overlapping circles on different objects count, without the trigger flag or
		/// Rigidbody2D that Unity requires, and no OnTriggerExit2D is ever sent.
		/// </summary>
		static void triggers() {
			List<CircleCollider2D> all = live<CircleCollider2D>().Where(on).ToList();
			HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Vector3 d = all[i].transform.position - all[j].transform.position;
					float r = all[i].radius + all[j].radius;
					if (all[i].gameObject != all[j].gameObject && d.x * d.x + d.y * d.y < r * r) now.Add((all[i], all[j]));
				}
			foreach ((CircleCollider2D a, CircleCollider2D b) in now) {
				bool enter = !touching.Contains((a, b));
				foreach ((CircleCollider2D self, CircleCollider2D other) in new[] { (a, b), (b, a) }) {
					if (enter && on(self) && on(other)) self.gameObject.send("OnTriggerEnter2D", other, false);
					if (on(self) && on(other)) self.gameObject.send("OnTriggerStay2D", other, false);
				}
			}
			touching = now;
		}
	}
}
