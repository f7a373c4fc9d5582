// The start: does the engine's part and no more. It loads MainMenu, runs frames of a fixed step,
// reads one command a line (see README) and prints what each command changed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Every command except wait is followed by one frame of this length, and wait counts its frames in
// it.
const float Step = 0.1f;
const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
CultureInfo invariant = CultureInfo.InvariantCulture;
// A key new to the scene with one of these values is not printed: a hidden object, empty text, a
// zero number or a True flag, such as a default interactable button.
string[] quiet = { "hidden", "", "0", "True" };
// What Report saw last time. It starts empty, so the first Report prints each key whose value is
// not quiet.
Dictionary<string, string> last = new Dictionary<string, string>();

Scenes.Register();
Engine.Load("MainMenu");
// One frame runs before the first Report, so Awake and Start of the new scene's scripts have
// already set up its panels.
Engine.Frame(Step);
Report();
string line;
// Input ends at the end of the stream, or once Application.Quit sets Engine.quit.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        Run(words);
    }
    catch (Exception e)
    {
        // Methods called through reflection wrap their exception in a TargetInvocationException,
        // so the inner message is the one printed. A failed command still gets a Report.
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
    Report();
}

void Run(string[] words)
{
    string arg = words.Length > 1 ? words[1] : null;
    switch (words[0])
    {
        case "wait":
            // Runs the given seconds as frames of Step, and the half step absorbs float drift:
            // wait 1 gives t = 0.1 … 1.0, ten frames, while wait 0 or 0.04 gives none. Return, not
            // break, adds no extra frame.
            for (float t = Step; t < float.Parse(arg, invariant) + Step / 2; t += Step)
            {
                Engine.Frame(Step);
            }
            return;
        case "key":
            Engine.KeyDown(Enum.Parse<KeyCode>(arg));
            break;
        case "click":
            Button button = Named(arg).GetComponent<Button>();
            // A button that is not interactable is ignored, but the frame below still runs.
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
            break;
        case "destroy":
            UnityEngine.Object.Destroy(Named(arg));
            break;
        case "set":
            (Component owner, string name) = Member(arg);
            FieldInfo field = owner.GetType().GetField(name, All);
            // The text goes through Convert.ChangeType with the invariant culture, so 0.5 works
            // for a float field and True for a bool, private or public.
            field.SetValue(owner, Convert.ChangeType(words[2], field.FieldType, invariant));
            break;
        default:
            // A tap on a button whose click the scene wires to Type.Method.
            (Component target, string method) = Member(words[0]);
            // A numeric argument picks a one-parameter overload whose parameter is not a
            // GameObject, and any other argument picks one taking a GameObject found by name. So
            // MainMenuManager.OnMusicButton 0.4 and MainMenuManager.OnMusicButton musicOffButton
            // reach different overloads. If nothing matches, First throws and the error is
            // printed.
            bool number = double.TryParse(arg, NumberStyles.Float, invariant, out _);
            MethodInfo call = target.GetType().GetMethods(All).First(m => m.Name == method
                && m.GetParameters().Length == (arg == null ? 0 : 1)
                && (arg == null || m.GetParameters()[0].ParameterType == typeof(GameObject) != number));
            object[] args = arg == null ? null : new[] { number ? Convert.ChangeType(arg, call.GetParameters()[0].ParameterType, invariant) : Named(arg) };
            // Invoking a method that returns IEnumerator runs none of its body, so the result is
            // handed to the target's StartCoroutine.
            if (call.Invoke(target, args) is IEnumerator routine)
            {
                ((MonoBehaviour)target).StartCoroutine(routine);
            }
            break;
    }
    Engine.Frame(Step);
}

GameObject Named(string name)
{
    // Objects are listed in creation order, so FindLast picks the newest object of that name.
    return Engine.objects.FindLast(o => o.name == name) ?? throw new ArgumentException("no object " + name);
}

(Component, string) Member(string typeAndMember)
{
    string[] parts = typeAndMember.Split('.');
    // parts[0] is looked up in the assembly holding SaveManager, and parts[1] is left for the
    // caller to resolve as a field or method.
    Type type = typeof(SaveManager).Assembly.GetType(parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
    // Of all objects carrying that component type, the newest one's component is used.
    Component owner = Engine.objects.Select(o => o.GetComponent(type)).LastOrDefault(c => c != null);
    return (owner ?? throw new ArgumentException("no " + parts[0] + " in the scene"), parts[1]);
}

// Prints one line for each thing that changed; of things new to the scene, those that are not
// hidden, empty or at their default.
void Report()
{
    Dictionary<string, string> now = new Dictionary<string, string>();
    foreach (GameObject o in Engine.objects)
    {
        // A key is the name, prefixed by the parent's name where there is one, as in
        // level0/LockImage. Objects with the same key share one entry, and the later object wins.
        string key = o.transform.parent == null ? o.name : o.transform.parent.name + "/" + o.name;
        now[key] = o.activeSelf ? "shown" : "hidden";
        Text text = o.GetComponent<Text>();
        Slider slider = o.GetComponent<Slider>();
        Button button = o.GetComponent<Button>();
        if (text != null)
        {
            now[key + ".text"] = text.text;
        }
        if (slider != null)
        {
            now[key + ".value"] = slider.value.ToString(invariant);
        }
        if (button != null)
        {
            now[key + ".interactable"] = button.interactable.ToString();
        }
    }
    if (SaveManager.Instance != null)
    {
        foreach (FieldInfo f in typeof(SaveState).GetFields())
        {
            now["save." + f.Name] = Convert.ToString(f.GetValue(SaveManager.Instance.state), invariant);
        }
    }
    now["Time.timeScale"] = Time.timeScale.ToString(invariant);
    now["scene"] = SceneManager.GetActiveScene().name;
    foreach (KeyValuePair<string, string> item in now)
    {
        // A known key prints when its value changed. A new key prints, with - as its old value,
        // only when its value is not quiet. Keys that vanished print nothing.
        if (last.TryGetValue(item.Key, out string old) ? old != item.Value : !quiet.Contains(item.Value))
        {
            Console.WriteLine(item.Key + ": " + (old ?? "-") + " -> " + item.Value);
        }
    }
    last = now;
}
