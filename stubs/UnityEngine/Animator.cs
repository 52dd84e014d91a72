// Stand-in for Unity: Animator state bookkeeping; transitions and clip events are declared by the host.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, UnscaledTime }

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController() { }
		public RuntimeAnimatorController(string name) { this.name = name; }
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		internal AnimatorStateInfo(string state) { this.state = state; }
		public int nameHash => state == null ? 0 : Animator.StringToHash("Base Layer." + state);
		public bool IsName(string name) => state != null && (name == state || name == "Base Layer." + state);
	}

	public class Animator : Behaviour
	{
		internal sealed class Transition { internal string trigger, toState; }
		internal sealed class ClipEvent { internal string state, method; internal float delay; internal object arg; }
		internal sealed class Exit { internal string state, toState; internal float time; }

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		internal List<Transition> transitions = new List<Transition>();
		internal List<ClipEvent> clipEvents = new List<ClipEvent>();
		internal List<Exit> exits = new List<Exit>();
		string state, previous;
		double stateTime, firedUpTo = -1;
		int entered;
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		internal void Enter(string s)
		{
			previous = state;
			state = s;
			stateTime = 0;
			firedUpTo = -1;
			entered++;
		}

		public void SetTrigger(string name) => parameters[name] = true;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(stateName);
		/// <summary>
		/// Switches state at once here, unlike Unity, which blends into it over transitionDuration;
		/// layer and normalizedTime are ignored.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(stateName);
		/// <summary>
		/// Always false here, unlike Unity, which returns true while a transition is running.
		/// </summary>
		public bool IsInTransition(int layerIndex) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
		/// <summary>
		/// Always an empty state with nameHash 0 here, unlike Unity, which describes the target
		/// state during a transition.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(null);
		public void StopPlayback() { }

		internal void Tick()
		{
			if (!enabled) return;
			foreach (Transition t in transitions)
				if (parameters.TryGetValue(t.trigger, out object v) && v is bool b && b)
				{
					parameters.Remove(t.trigger);
					Enter(t.toState);
					break;
				}
			float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			double from = firedUpTo, to = stateTime + dt;
			int mark = entered;
			stateTime = firedUpTo = to;
			foreach (ClipEvent e in clipEvents.ToArray())
			{
				if (e.state != state || e.delay <= from || e.delay > to) continue;
				gameObject.SendMessage(e.method, e.arg);
				if (entered != mark || !this || !gameObject.activeInHierarchy) return;
			}
			foreach (Exit x in exits)
				if (x.state == state && stateTime >= x.time) { Enter(x.toState ?? previous); break; }
		}
	}
}
