// Stand-in for the Unity engine's UI and events (a host that no registry serves): the state of the
// widgets; the host clicks a button or ends an edit by invoking its event.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent {
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			calls.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction call in calls.ToArray()) call();
		}
	}

	public class UnityEvent<T0> {
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			calls.Add(call);
		}

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public TextAnchor alignment;
	}

	public class Image : Behaviour {
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Behaviour {
		public class SubmitEvent : UnityEvent<string> {
		}

		public string text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();
		public bool isFocused;

		public void Select() {
			isFocused = true;
		}

		public void ActivateInputField() {
			isFocused = true;
		}
	}
}
