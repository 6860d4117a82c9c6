// Stand-in for the game engine's Animator (UnityEngine): no art, only a clip table that says which
// state a trigger, an "animstate" value or a bool enters, how long each clip runs, what follows it,
// and the animation events it sends to the behaviours on its object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The clip table, one state a line: <c>name length [loop|next=state] [trigger=t|int=p:n|bool=b]
    /// [time:Method|time:Method(arg) ...]</c>. An int argument is written 1, a float 1f, a string "s".
    /// The first line is the default state.
    /// </summary>
    public class RuntimeAnimatorController
    {
        internal class State
        {
            public string name, next, trigger, param;
            public int value;
            public bool isBool, isInt, loop;
            public float length;
            public List<(float time, string method, object arg)> events = new List<(float, string, object)>();
        }

        internal readonly List<State> states = new List<State>();

        /// <summary>
        /// Unity's RuntimeAnimatorController is an asset made in the editor and has no public
        /// constructor; in this stub a controller is built only from the text table passed in.
        /// </summary>
        public RuntimeAnimatorController(string table)
        {
            foreach (string raw in table.Split('\n'))
            {
                string[] parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
                var s = new State { name = parts[0], length = float.Parse(parts[1], CultureInfo.InvariantCulture) };
                foreach (string p in parts.Skip(2))
                {
                    if (p == "loop") s.loop = true;
                    else if (p.StartsWith("next=")) s.next = p.Substring(5);
                    else if (p.StartsWith("trigger=")) s.trigger = p.Substring(8);
                    else if (p.StartsWith("bool=")) { s.isBool = true; s.param = p.Substring(5); }
                    else if (p.StartsWith("int="))
                    {
                        string[] kv = p.Substring(4).Split(':');
                        s.isInt = true; s.param = kv[0]; s.value = int.Parse(kv[1]);
                    }
                    else s.events.Add(ParseEvent(p));
                }
                s.events.Sort((a, b) => a.time.CompareTo(b.time));
                states.Add(s);
            }
        }

        static (float, string, object) ParseEvent(string p)
        {
            int colon = p.IndexOf(':'), open = p.IndexOf('(');
            float time = float.Parse(p.Substring(0, colon), CultureInfo.InvariantCulture);
            if (open < 0) return (time, p.Substring(colon + 1), null);
            string method = p.Substring(colon + 1, open - colon - 1);
            string a = p.Substring(open + 1, p.Length - open - 2);
            object arg = a.StartsWith("\"") ? a.Trim('"')
                : a.EndsWith("f") ? float.Parse(a.TrimEnd('f'), CultureInfo.InvariantCulture)
                : (object)int.Parse(a);
            return (time, method, arg);
        }

        internal State this[string name] => states.FirstOrDefault(s => s.name == name);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    /// <summary>
    /// Triggers and int values enter states from any state, a bool from the default state; an int or
    /// bool state is left for the default state when its value changes, and otherwise holds its last
    /// frame. Other clips that are not looped go on to their next state, or the default one. Time
    /// runs at speed; events fire as the clip passes them.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        [NonSerialized] readonly List<string> triggers = new List<string>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> changedInts = new HashSet<string>();
        [NonSerialized] RuntimeAnimatorController.State current;
        [NonSerialized] float time;
        [NonSerialized] int nextEvent;

        RuntimeAnimatorController.State Current => current ??= runtimeAnimatorController?.states.FirstOrDefault();

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetInteger(string name, int value)
        {
            ints.TryGetValue(name, out int old);
            ints[name] = value;
            if (old != value) changedInts.Add(name);
        }

        /// <summary>
        /// The layer argument is ignored, so every layer reports the one current state, unlike
        /// Unity, where each layer has its own state. normalizedTime also starts again from 0 on
        /// each loop here, because Tick cuts time back by the clip length. Unity's value keeps
        /// counting up instead, so 2.5 there means halfway through the third loop.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            Current == null ? new AnimatorStateInfo("Idle", time) : new AnimatorStateInfo(Current.name, time / Current.length);

        void Enter(RuntimeAnimatorController.State s) { current = s; time = 0; nextEvent = 0; }

        internal void Tick(float dt)
        {
            if (Current == null) return;
            var table = runtimeAnimatorController;
            var fromTrigger = triggers.Select(t => table.states.FirstOrDefault(s => s.trigger == t)).FirstOrDefault(s => s != null);
            if (fromTrigger != null)
            {
                triggers.Remove(fromTrigger.trigger);
                Enter(fromTrigger);
            }
            foreach (string p in changedInts)
            {
                var s = table.states.FirstOrDefault(x => x.isInt && x.param == p && x.value == ints[p]);
                if (s != null) Enter(s);
                else if (current.isInt && current.param == p) Enter(table.states[0]);
            }
            changedInts.Clear();
            bool Holds(RuntimeAnimatorController.State s) => bools.TryGetValue(s.param, out bool b) && b;
            if (current.isBool && !Holds(current)) Enter(table.states[0]);
            if (current == table.states[0])
            {
                var s = table.states.FirstOrDefault(x => x.isBool && Holds(x));
                if (s != null) Enter(s);
            }

            time += dt * speed;
            var state = current;
            while (true)
            {
                while (current == state && nextEvent < state.events.Count && state.events[nextEvent].time <= time)
                    Fire(state.events[nextEvent++]);
                if (destroyed || current != state || time < state.length) return;
                if (state.loop) { time -= state.length; nextEvent = 0; if (state.length <= 0) return; continue; }
                if (state.next != null || !(state.isInt || state.isBool)) Enter(table[state.next] ?? table.states[0]);
                return;
            }
        }

        void Fire((float time, string method, object arg) e)
        {
            foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = null;
                if (e.arg != null)
                {
                    m = Engine.Find(mb.GetType(), e.method, e.arg.GetType());
                    if (m == null && e.arg is int) m = Engine.Find(mb.GetType(), e.method, typeof(float));
                }
                if (m != null) { Engine.Invoke(m, mb, new[] { m.GetParameters()[0].ParameterType == typeof(float) ? Convert.ToSingle(e.arg) : e.arg }); continue; }
                m = Engine.Find(mb.GetType(), e.method, null);
                if (m != null) Engine.Invoke(m, mb, new object[0]);
            }
        }
    }
}
