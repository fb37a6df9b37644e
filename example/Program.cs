// The example plays the engine's part: it builds the scene, runs frames at 60 a second and turns
// typed commands into button presses, as a scene's OnClick events would.
// Usage: Example [Knight|Archer|Mage] [level]
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        var characterClass = args.Length > 0 ? Enum.Parse<CharacterStats.CharacterClass>(args[0], true) : CharacterStats.CharacterClass.Knight;
        Scene.Build(characterClass, args.Length > 1 ? int.Parse(args[1]) : 4);
        Engine.Frame();
        Console.WriteLine("Scene started. Commands: <object> <method> [arg ...], wait <seconds>, stick <x> <y>, key <KeyCode>, toggle <object>, show <object>, quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }
    }

    /// <summary>Runs one command, then the frames it takes.</summary>
    public static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                return;
            case "stick":
                var joystick = UnityEngine.Object.FindObjectOfType<ETCJoystick>();
                (joystick.axisX.axisValue, joystick.axisY.axisValue) = (Number(words[1]), Number(words[2]));
                // The joystick's release event, wired in the scene, stops the player.
                if (Number(words[1]) == 0 && Number(words[2]) == 0)
                    PlayerManager._Player.GetComponent<CharacterMotor>().Stop();
                break;
            case "key":
                var key = Enum.Parse<KeyCode>(words[1]);
                Engine.KeysDown.Add(key);
                Engine.Frame();
                Engine.KeysDown.Remove(key);
                return;
            case "toggle":
                // A toggle group: the others switch off, then this one on; each change calls its listeners.
                var toggle = Find(words[1]).GetComponent<Toggle>();
                for (int i = 0; i < toggle.transform.parent.childCount; i++)
                    if (toggle.transform.parent.GetChild(i).GetComponent<Toggle>() is Toggle other && other != toggle)
                        other.isOn = false;
                toggle.isOn = true;
                break;
            case "show":
                Show(Find(words[1]).transform, "");
                return;
            default:
                Press(Find(words[0]), words[1], words.Skip(2).Select(Argument).ToArray());
                break;
        }
        Engine.Frame();
    }

    static GameObject Find(string name) => Engine.Find(name) ?? throw new ArgumentException("No object named " + name);

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>An int, a float, true/false, x,y,z for a Vector3, an item prefab's name, or a word.</summary>
    static object Argument(string word)
    {
        if (int.TryParse(word, out var i)) return i;
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) return f;
        if (bool.TryParse(word, out var b)) return b;
        var xyz = word.Split(',');
        if (xyz.Length == 3) return new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
        return Resources.Load("InventoryList/" + word, typeof(GameObject)) ?? (object)word;
    }

    /// <summary>Calls the method on the object's components, the game's scripts first, as a button's
    /// OnClick does, and prints the value it returns.</summary>
    static void Press(GameObject target, string method, object[] args)
    {
        // Only the store's answer unlocks a bag: no button is wired to its callback.
        if (method == nameof(CharacterUI.UnlockABag))
            throw new ArgumentException("UnlockABag is the store's purchase callback, not a button");
        foreach (var component in target.GetComponents<Component>().OrderBy(c => c is MonoBehaviour ? 0 : 1))
        {
            var m = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length
                    && x.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
            if (m == null) continue;
            var parameters = m.GetParameters();
            var result = m.Invoke(component, parameters.Select((p, n) => n < args.Length
                ? (args[n] is IConvertible && p.ParameterType != typeof(object) ? Convert.ChangeType(args[n], p.ParameterType) : args[n])
                : p.DefaultValue).ToArray());
            if (m.ReturnType != typeof(void)) Console.WriteLine(result);
            return;
        }
        throw new ArgumentException(target.name + " has no method " + method + " taking " + args.Length + " argument(s)");
    }

    /// <summary>Prints the object's subtree: name, active, position and what its components show.</summary>
    public static void Show(Transform t, string indent)
    {
        var go = t.gameObject;
        var line = indent + go.name + (go.activeSelf ? "" : " (inactive)") + " " + t.position;
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Text text) line += " | Text \"" + text.text + "\" " + text.color;
            if (c is Image image) line += " | Image " + (image.sprite ? image.sprite.name : "none") + " " + image.color;
            if (c is RectTransform r && (r.sizeDelta.x != 100 || r.sizeDelta.y != 100)) line += " | size " + r.sizeDelta;
            if (c is RectTransform a && (a.anchoredPosition.x != 0 || a.anchoredPosition.y != 0)) line += " | anchored " + a.anchoredPosition;
            if (c is Transform s && (s.localScale.x != 1 || s.localScale.y != 1 || s.localScale.z != 1)) line += " | scale " + s.localScale;
            if (c is CanvasGroup g) line += " | alpha " + g.alpha.ToString("0.##", CultureInfo.InvariantCulture);
            if (c is AudioSource audio && audio.isPlaying) line += " | playing " + audio.clip.name;
            if (c is Animator animator) line += " | AttackID " + animator.GetInteger("AttackID");
            if (c is CharacterStats st)
                line += $" | Level {st.Level} HP {st.GetHP()}/{st.MaxHP} MP {st.GetMP()}/{st.MaxMP} EXP {st.EXP}/{st.MaxEXP} status points {st.StatusPoints} skill points {st.SkillPoints}";
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), indent + "  ");
    }
}
