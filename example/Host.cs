// The host's part of Unity: registers the scene builders, runs the frame loop, moves bodies, and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Static command interpreter over the engine: Start builds the world once, then each Execute
    /// call runs one text command and lets the engine settle before the next one is read.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Set only by Quit; Settle stops stepping frames once it is true, and Execute returns its
        /// negation, so a quit raised during a frame also ends Main's loop.
        /// </summary>
        public static bool Quitting;

        /// <summary>An empty world with the game's scenes registered and the first scene (Menu) loaded.</summary>
        public static void Start()
        {
            Engine.Reset();
            // The scene builders are registered before LoadScene asks for "Menu" by name.
            Scenes.Register();
            // Each physics step now runs MoveBodies, which is the only motion the host itself
            // adds.
            Engine.PhysicsStep += MoveBodies;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            // Loads has changed from 0 after the Menu load, so Settle gives it at least one frame
            // before the first command.
            Settle(0);
        }

        /// <summary>A scene that was loaded gets its first frame (Awake/Start) before the next command, as it would in the player.</summary>
        static void Settle(int loadsBefore)
        {
            // Up to five frames. The loop stops as soon as a frame causes no further load or a
            // quit has begun. A scene whose Start loads another scene gets a second frame; a chain
            // of loads longer than five is cut off.
            for (int i = 0; i < 5 && Engine.Loads != loadsBefore && !Quitting; i++)
            {
                // Recorded before the frame so that a load triggered inside this frame shows up as
                // a change on the next check.
                loadsBefore = Engine.Loads;
                Engine.Frame();
            }
        }

        /// <summary>
        /// Plain Euler step with no gravity or contact. A velocity of (0,0,10) and a deltaTime of
        /// 0.02 move a body by 0.2 along z. Kinematic bodies are left alone.
        /// </summary>
        static void MoveBodies()
        {
            foreach (Rigidbody body in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
                if (!body.isKinematic) body.transform.position += body.velocity * Time.deltaTime;
        }

        /// <summary>The first active object of that name or path end (else an inactive one), in hierarchy order; `name#k` is the k-th active one.</summary>
        public static GameObject Find(string name)
        {
            // "Item#2" gives plain "Item" and k = 2. Requiring hash > 0 keeps a leading '#' as
            // part of the name. A non-numeric suffix such as "A#b" leaves nth false, so the whole
            // string is matched literally.
            int hash = name.LastIndexOf('#'), k = 0;
            bool nth = hash > 0 && int.TryParse(name.Substring(hash + 1), out k);
            string plain = nth ? name.Substring(0, hash) : name;
            // Walks every root and all of its descendants, inactive ones included, in hierarchy
            // order. A name containing '/' also matches by path suffix. The leading "/" makes
            // "Menu/Play" match only whole segments, so it won't match "MainMenu/Play".
            var all = Engine.Objects().Where(g => g.transform.parent == null).SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
                .Where(g => g.name == plain || plain.Contains('/') && ("/" + Path(g.transform)).EndsWith("/" + plain)).ToList();
            // With #k, only the k-th active match counts and there is no inactive fallback; #0 and
            // #1 both yield the first match. Without #k, an inactive match is used when no active
            // one exists. Either way, nothing found throws.
            return all.Where(g => g.activeInHierarchy).Skip(nth ? k - 1 : 0).FirstOrDefault() ?? (nth ? null : all.FirstOrDefault())
                ?? throw new ArgumentException("no " + (nth ? "active " : "") + "object named " + name);
        }

        /// <summary>
        /// Game assembly first, then the engine's. Short names and full names both match, and the
        /// first hit in GetTypes order wins.
        /// </summary>
        static Type FindType(string name)
        {
            foreach (Assembly a in new[] { typeof(MenuManager).Assembly, typeof(Engine).Assembly })
            {
                Type t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null) return t;
            }
            throw new ArgumentException("no type " + name);
        }

        /// <summary>
        /// "Canvas/Garage/Garage.ChangeTruck" splits at the last slash into object "Canvas/Garage"
        /// and spec "Garage.ChangeTruck", then at the first dot into type "Garage" and member
        /// "ChangeTruck". With no slash, the first active component of that type anywhere is used.
        /// </summary>
        static Component FindComponent(string spec, out string member)
        {
            string obj = null;
            int slash = spec.LastIndexOf('/');
            if (slash >= 0) { obj = spec.Substring(0, slash); spec = spec.Substring(slash + 1); }
            int dot = spec.IndexOf('.');
            member = dot < 0 ? null : spec.Substring(dot + 1);
            Type type = FindType(dot < 0 ? spec : spec.Substring(0, dot));
            if (obj != null)
                return Find(obj).GetComponent(type) ?? throw new ArgumentException(obj + " has no " + type.Name);
            return (Component)UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + type.Name);
        }

        /// <summary>
        /// Invariant culture, so "1.5" parses the same whatever the machine's locale.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// The parameter types Convert can build from one word of text; call only accepts a method
        /// whose first parameter is one of these.
        /// </summary>
        static bool Typed(Type t) { return t == typeof(int) || t == typeof(float) || t == typeof(bool) || t == typeof(string) || t.IsEnum; }

        /// <summary>
        /// bool.Parse ignores case, but Enum.Parse here is case-sensitive. Any other type, string
        /// included, receives the raw text.
        /// </summary>
        static object Convert(string arg, Type type)
        {
            if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(arg);
            if (type.IsEnum) return Enum.Parse(type, arg);
            return arg;
        }

        /// <summary>
        /// Reads three consecutive words from index i, so "move Truck 1 2 3" gives (1,2,3). Missing
        /// words throw IndexOutOfRangeException, which Execute prints as an input error.
        /// </summary>
        static Vector3 V(string[] w, int i)
        {
            return new Vector3(float.Parse(w[i], CultureInfo.InvariantCulture), float.Parse(w[i + 1], CultureInfo.InvariantCulture), float.Parse(w[i + 2], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// An object without a collider gets a BoxCollider added permanently, so the trigger
        /// messages always carry one.
        /// </summary>
        static Collider ColliderOf(GameObject g) { return g.GetComponent<Collider>() ?? g.AddComponent<BoxCollider>(); }

        /// <summary>
        /// Root-first path, e.g. "MenuManager/Garage/TruckName"; Find's suffix match compares
        /// against this.
        /// </summary>
        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

        /// <summary>
        /// Formats a value for console output. The UnityEngine.Object bool test prints a destroyed
        /// object as "null", and collections show only their type name and count.
        /// </summary>
        static string Show(object v)
        {
            if (v == null) return "null";
            if (v is string s) return "\"" + s + "\"";
            if (v is UnityEngine.Object o) return o ? o.name : "null";
            if (v is System.Collections.ICollection c) return v.GetType().Name + "[" + c.Count + "]";
            return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs one typed command; returns false on quit.</summary>
        public static bool Execute(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped.
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and # comments return before any frame or pending work runs.
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            // Everything after the command word, with inner spacing kept; call and type take
            // multi-word arguments from it.
            string rest = line.Trim().Substring(w[0].Length).Trim();
            // Captured before the command runs so that Settle afterwards can tell whether the
            // command loaded a scene.
            int loads = Engine.Loads;
            try
            {
                switch (w[0])
                {
                    case "load": UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]); break;
                    case "call":
                        {
                            Component c = FindComponent(w[1], out string method);
                            // The whole remaining text is one argument, so a method gets at most
                            // one value from a command line.
                            string arg = w.Length > 2 ? rest.Substring(w[1].Length).Trim() : null;
                            int given = arg == null ? 0 : 1;
                            // Takes the first public method with that name that accepts the given
                            // count, with any further parameters optional. With an argument, its
                            // first parameter must be a Typed type. Among overloads, GetMethods
                            // order decides.
                            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= given
                                    && x.GetParameters().Count(p => !p.IsOptional) <= given && (arg == null || Typed(x.GetParameters()[0].ParameterType)))
                                ?? throw new ArgumentException(c.GetType().Name + " has no public " + method + (arg == null ? "()" : "(arg)"));
                            // Parameters past the given one receive their declared defaults.
                            object r = m.Invoke(c, m.GetParameters().Select((p, i) => i < given ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray());
                            // An IEnumerator result is run as a coroutine on the component rather
                            // than printed, which assumes the component is a MonoBehaviour.
                            if (r is System.Collections.IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
                            else if (m.ReturnType != typeof(void)) Console.WriteLine("=> " + Show(r));
                            break;
                        }
                    case "click":
                        {
                            Button b = Find(w[1]).GetComponent<Button>() ?? throw new ArgumentException(w[1] + " has no Button");
                            // Mirrors the player: a disabled or hidden button only prints a note
                            // and never fires onClick.
                            if (!b.interactable || !b.gameObject.activeInHierarchy) Console.WriteLine(w[1] + " can't be pressed now");
                            else b.onClick.Invoke();
                            break;
                        }
                    case "type":
                        {
                            InputField field = Find(w[1]).GetComponent<InputField>() ?? throw new ArgumentException(w[1] + " has no InputField");
                            if (!field.interactable || !field.gameObject.activeInHierarchy) Console.WriteLine(w[1] + " can't be typed into now");
                            else field.text = rest.Substring(w[1].Length).Trim();
                            break;
                        }
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                    // The mouse position is set before Mouse0 is pressed, so the press is read at
                    // that point.
                    case "press": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0); Input.PressKey(KeyCode.Mouse0); break;
                    case "run": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                    case "move": Find(w[1]).transform.position = V(w, 2); break;
                    case "velocity": (Find(w[1]).GetComponent<Rigidbody>() ?? throw new ArgumentException(w[1] + " has no Rigidbody")).velocity = V(w, 2); break;
                    // The first named object receives the message, with the second object's
                    // collider as the other party.
                    case "trigger": Engine.SendMessage(Find(w[1]), "OnTriggerEnter", ColliderOf(Find(w[2]))); break;
                    case "exit": Engine.SendMessage(Find(w[1]), "OnTriggerExit", ColliderOf(Find(w[2]))); break;
                    case "collide":
                        {
                            // Without a third number, the relative velocity is 10 along forward.
                            float speed = w.Length > 3 ? float.Parse(w[3], CultureInfo.InvariantCulture) : 10f;
                            Engine.SendMessage(Find(w[1]), "OnCollisionEnter", new Collision(Find(w[2]), Vector3.forward * speed));
                            break;
                        }
                    case "show":
                        {
                            Component c = FindComponent(w[1], out string member);
                            foreach (MemberInfo mi in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
                            {
                                if (member != null && mi.Name != member) continue;
                                // Public instance fields are always listed. Properties with index
                                // parameters or no getter are skipped. Without a member name,
                                // properties declared in the engine assembly are hidden; a named
                                // member is shown wherever it is declared.
                                if (mi is FieldInfo f) Console.WriteLine(f.Name + " = " + Show(f.GetValue(c)));
                                else if (mi is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.CanRead && (member != null || p.DeclaringType.Assembly != typeof(Engine).Assembly))
                                    Console.WriteLine(p.Name + " = " + Show(p.GetValue(c)));
                            }
                            break;
                        }
                    case "texts":
                        {
                            // GetComponentsInChildren without true, and FindObjectsOfType, return
                            // only active Text components.
                            IEnumerable<Text> texts = w.Length > 1 ? Find(w[1]).GetComponentsInChildren<Text>() : UnityEngine.Object.FindObjectsOfType<Text>();
                            foreach (Text t in texts) Console.WriteLine(Path(t.transform) + ": " + t.text);
                            break;
                        }
                    case "touch":
                        // Previous touches are dropped first. Each group of four numbers adds one
                        // moving touch, so "touch 100 200 5 0" puts one at (100,200) moving by
                        // (5,0), and an incomplete trailing group is ignored.
                        Input.touches.Clear();
                        for (int i = 1; i + 3 < w.Length; i += 4)
                            Input.touches.Add(new Touch { position = new Vector2(F(w[i]), F(w[i + 1])), deltaPosition = new Vector2(F(w[i + 2]), F(w[i + 3])), phase = TouchPhase.Moved });
                        break;
                    case "pointer":
                        {
                            // The delta is optional and defaults to zero.
                            var data = new UnityEngine.EventSystems.PointerEventData { delta = w.Length > 4 ? new Vector2(F(w[3]), F(w[4])) : new Vector2(0, 0) };
                            // Every component on the object that implements the matching handler
                            // receives the event; an unknown kind does nothing.
                            foreach (Component c in Find(w[2]).GetComponents<Component>())
                                switch (w[1])
                                {
                                    case "down": (c as UnityEngine.EventSystems.IPointerDownHandler)?.OnPointerDown(data); break;
                                    case "up": (c as UnityEngine.EventSystems.IPointerUpHandler)?.OnPointerUp(data); break;
                                    case "drag": (c as UnityEngine.EventSystems.IDragHandler)?.OnDrag(data); break;
                                    case "enddrag": (c as UnityEngine.EventSystems.IEndDragHandler)?.OnEndDrag(data); break;
                                }
                            break;
                        }
                    case "visible": Engine.SendMessage(Find(w[1]), bool.Parse(w[2]) ? "OnBecameVisible" : "OnBecameInvisible"); break;
                    case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
                    // Returns at once, skipping ProcessPending and Settle.
                    case "quit": Quit(); return false;
                    default: Console.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception ex)
            {
                // Reflection wraps errors thrown by invoked methods. Only a direct
                // ArgumentException, FormatException or IndexOutOfRangeException counts as an
                // input error and is printed in short; everything else, unwrapped ones included,
                // goes to LogException.
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                if (ex == inner && (inner is ArgumentException || inner is FormatException || inner is IndexOutOfRangeException)) Console.WriteLine("error: " + inner.Message);
                else Engine.LogException(inner);
            }
            // Runs after failed commands too, so partial work is still flushed and any load still
            // settles.
            Engine.ProcessPending();
            Settle(loads);
            return !Quitting;
        }

        /// <summary>OnApplicationQuit to every object, then PlayerPrefs saved, as Unity does on quit.</summary>
        public static void Quit()
        {
            // Messages are sent before PlayerPrefs.Save, so values written during
            // OnApplicationQuit are saved.
            foreach (GameObject g in Engine.Objects()) Engine.SendMessage(g, "OnApplicationQuit");
            PlayerPrefs.Save();
            Quitting = true;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // A quit requested by game code takes the same path as the quit command.
            Application.Quitting += Host.Quit;
            Host.Start();
            // A script path argument replaces standard input.
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Commands are echoed only when input is not typed live, so a transcript shows
                // each command before its output.
                if (args.Length > 0 || Console.IsInputRedirected) Console.WriteLine("> " + line);
                if (!Host.Execute(line)) break;
            }
        }
    }
}
