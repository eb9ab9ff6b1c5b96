// Stand-in for the Unity engine: an Animator with the parameters and state behaviours the host gives it.
// Host-only members: AddParameter, AddBehaviour, and Play(stateName) to enter a state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class AnimatorControllerParameter {
		public string name;
		public AnimatorControllerParameterType type;
		internal float value;
	}

	public struct AnimatorStateInfo {
		public int fullPathHash { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour {
		List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
		List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		AnimatorStateInfo state;
		bool inState;

		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }
		public AnimatorControllerParameter[] parameters => parameterList.ToArray();

		public static int StringToHash(string name) {
			int hash = 17;
			foreach (char c in name) hash = hash * 31 + c;
			return hash;
		}

		public void AddParameter(string name, AnimatorControllerParameterType type) =>
			parameterList.Add(new AnimatorControllerParameter { name = name, type = type });
		public void AddBehaviour(StateMachineBehaviour behaviour) => behaviours.Add(behaviour);
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().ToArray();

		AnimatorControllerParameter Find(string name) => parameterList.FirstOrDefault(p => p.name == name);
		float Get(string name) => Find(name)?.value ?? 0f;
		void Set(string name, float value) {
			AnimatorControllerParameter p = Find(name);
			if (p != null) p.value = value;
			else Debug.LogWarning("Parameter '" + name + "' does not exist.");
		}
		public bool GetBool(string name) => Get(name) != 0f;
		public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f);
		public float GetFloat(string name) => Get(name);
		public void SetFloat(string name, float value) => Set(name, value);
		public int GetInteger(string name) => (int)Get(name);
		public void SetInteger(string name, int value) => Set(name, value);
		/// <summary>
		/// Triggers are never reset in this stub, because no transition consumes them. In Unity a
		/// trigger clears once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) => Set(name, 1f);

		/// <summary>Leaves the current state and enters another, calling the state behaviours.</summary>
		public void Play(string stateName) => Play(StringToHash(stateName), 0, 0f);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			float time = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
			if (inState && state.fullPathHash == stateNameHash) { state.normalizedTime = time; return; }
			if (inState) foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, state, 0);
			state = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = time };
			inState = true;
			foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, state, 0);
		}

		/// <summary>
		/// No controller transitions run in this stub, so the state changes only through Play.
		/// </summary>
		void Update() {
			if (!inState) return;
			state.normalizedTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, state, 0);
		}

		internal override void OnCloned() => behaviours = behaviours.Select(b => Instantiate(b)).ToList();
	}
}
