// Plays Unity's part: loads the main menu, runs a frame, prints the screen, then carries out one
// command a line from standard input. The game's log goes to standard error.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    const float FrameTime = 1 / 60f;

    static void Main() {
        // Reset clears objects, prefs, time and input before scene 0, the main menu, is built; the
        // single frame lets every Awake and Start run before the first screen is printed.
        Engine.Reset(Scenes.List);
        Engine.Load(0);
        Engine.Frame(FrameTime);
        Console.Write(Show());
        string line;
        // Reading stops at end of input or once Application.Quit has set Engine.Quit. A command's
        // direct effects show at once, but anything driven by Update needs a wait.
        while (!Engine.Quit && (line = Console.ReadLine()) != null) {
            try {
                Execute(line);
            } catch (Exception e) {
                // A failing command only prints an error and the loop goes on. Methods run through
                // reflection report their exception wrapped, so the inner one's message is shown.
                Console.Error.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    public static void Execute(string line) {
        // Words are split on single spaces with empty entries dropped. A blank line gives no
        // words, and FirstOrDefault turns that into the null case.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.FirstOrDefault()) {
            case null:
                break;
            case "click":
                // Too few words make a[1] or a[2] throw IndexOutOfRangeException, which Main
                // reports as an error line.
                Click(Find(a[1]), a[2], a.Skip(3).ToArray());
                break;
            case "key":
            case "button":
                // The input is queued as "key NAME" or "button NAME" and reads as down only during
                // the next frame, so a wait must follow.
                Engine.Press(a[0] + " " + a[1]);
                break;
            case "set":
                // This picks the first component whose runtime type name matches exactly; First
                // throws when none does.
                Set(Find(a[1]).GetComponents<Component>().First(c => c.GetType().Name == a[2]), a[3], a[4]);
                break;
            case "touch":
                var other = Find(a[3]).GetComponent<Collider>();
                // OnTrigger messages receive the other object's Collider itself; any other message
                // gets it wrapped in a Collision. other is null if that object has no Collider.
                Find(a[1]).SendMessage(a[2], a[2].StartsWith("OnTrigger") ? other : new Collision { collider = other });
                break;
            case "wait":
                // The seconds become a whole number of 1/60 s frames: "wait 0.5" runs 30 frames
                // and "wait 0.004" rounds 0.24 down to none. The loop also stops early on quit.
                for (int i = (int)Math.Round(float.Parse(a[1], CultureInfo.InvariantCulture) / FrameTime); i > 0 && !Engine.Quit; i--)
                    Engine.Frame(FrameTime);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                throw new ArgumentException("unknown command: " + a[0]);
        }
    }

    static GameObject Find(string name) => Engine.Find(name) ?? throw new ArgumentException("no object " + name);

    // A UI button: the public method of a behaviour on the object; the argument is an int or an object's name.
    static void Click(GameObject target, string method, string[] args) {
        foreach (var b in target.GetComponents<MonoBehaviour>()) {
            // Behaviours are searched in component order, and inherited public methods count. The
            // first method with that name and the same number of parameters wins.
            var m = b.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (m != null) {
                // A GameObject parameter gets the object found by name. Every other parameter gets
                // int.Parse of its word.
                m.Invoke(b, m.GetParameters().Select((p, i) => p.ParameterType == typeof(GameObject) ? Find(args[i]) : (object)int.Parse(args[i])).ToArray());
                return;
            }
        }
        throw new ArgumentException("no method " + method + " on " + target.name);
    }

    // A field, dotted for a nested one, set to an int, float, bool, enum name or x,y,z vector.
    static void Set(object owner, string path, string value) {
        var names = path.Split('.');
        // With no dot this range is empty and the component itself owns the field. "a.b" reads
        // field a and sets b on the value it returns.
        foreach (var name in names[..^1])
            owner = owner.GetType().GetField(name).GetValue(owner);
        var field = owner.GetType().GetField(names[^1]);
        field.SetValue(owner, Parse(value, field.FieldType));
    }

    static object Parse(string value, Type type) {
        if (type == typeof(Vector3) || type == typeof(Quaternion)) {
            var v = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            var vector = new Vector3(v[0], v[1], v[2]);
            // A Quaternion is typed as Euler degrees, so "0,90,0" turns 90° about y.
            return type == typeof(Vector3) ? vector : Quaternion.Euler(vector);
        }
        // Enum.Parse takes a member name or number and is case-sensitive. Convert.ChangeType
        // parses ints, invariant-culture floats and "true"/"false".
        return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The active objects, with their Text or Image, then the PlayerPrefs.</summary>
    public static string Show() {
        var s = new StringBuilder();
        foreach (var root in Engine.Roots)
            Describe(root.transform, "", s);
        // Prefs is a SortedDictionary, so the keys print in ordinal order.
        s.AppendLine("PlayerPrefs: " + string.Join(" ", Engine.Prefs.Select(p => p.Key + "=" + p.Value)));
        return s.ToString();
    }

    static void Describe(Transform t, string indent, StringBuilder s) {
        // An inactive object hides its whole subtree, because its children are never visited.
        if (!t.gameObject.activeSelf)
            return;
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        s.Append(indent + t.gameObject.name);
        if (text)
            s.Append(": \"" + text.text.Replace('\n', ' ') + "\"" + (text.enabled ? "" : " (off)"));
        if (image)
            s.Append(": fill " + image.fillAmount.ToString(CultureInfo.InvariantCulture) + (image.enabled ? "" : " (off)"));
        s.AppendLine();
        foreach (Transform child in t)
            Describe(child, indent + "  ", s);
    }
}
