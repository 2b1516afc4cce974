// The host's stand-in for a player's hands: each typed command becomes the touches, presses and
// steps that a player on a phone would make (see README.md for the list).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Firebase.Messaging;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Turns one typed line into simulated player input against the running scene. Run splits the line
/// on spaces, dispatches on the first word and reads the rest through Word, Number and Object.
/// Those helpers throw CommandException, so a bad argument becomes an "error: ..." string instead
/// of a crash. Objects are found by name in PlayerLoop.AllObjects, and most commands then call
/// PlayerLoop.Step so the game sees the input in a frame. Press and Show reach components by
/// reflection, calling a public method or walking a member path, and Format renders the result with
/// invariant culture.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Thrown for a badly formed line; Run catches only this type, so any other exception still
    /// leaves Run.
    /// </summary>
    class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    /// <summary>Runs one command line; returns what to print (a value, or why the line failed), or null.</summary>
    public static string Run(string line)
    {
        // Splits on spaces only and drops empty pieces, so "tap  Coin" with two spaces still gives
        // two words; tabs are not separators.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines, and lines whose first word starts with #, print nothing.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return null;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    PlayerLoop.Run(Number(words, 1));
                    return null;
                case "press":
                    // A fourth word, if there is one, becomes the single argument to the method;
                    // any words after it are ignored.
                    return Press(Object(words, 1), Word(words, 2), words.Length > 3 ? words[3] : null);
                case "stick":
                    Stick("MoveStick").Drag(Number(words, 1), Number(words, 2));
                    return null;
                case "swim":
                    // Only the vertical axis moves; the horizontal offset stays at zero.
                    Stick("SwimStick").Drag(0f, Number(words, 1));
                    return null;
                case "key":
                    // The match ignores case, so "space" and "Space" name the same KeyCode.
                    if (!Enum.TryParse(Word(words, 1), true, out KeyCode key))
                    {
                        throw new CommandException("unknown key '" + words[1] + "'");
                    }
                    Input.PressKey(key);
                    PlayerLoop.Step();
                    return null;
                case "tap":
                    Tap(Object(words, 1));
                    return null;
                case "swipe":
                    Swipe(Number(words, 1), Number(words, 2));
                    return null;
                case "walk":
                    Walk(Object(words, 1));
                    return null;
                case "token":
                    FirebaseMessaging.DeliverToken(Word(words, 1));
                    return null;
                case "push":
                    // Reads the trimmed raw line instead of the words, so spaces inside the title
                    // and body survive. Substring(4) drops "push", so "push Hi | Come back" gives
                    // "Hi" and "Come back". A line with no bar, or with two bars, fails.
                    string[] parts = line.Trim().Substring(4).Split('|');
                    if (parts.Length != 2)
                    {
                        throw new CommandException("push needs TITLE | BODY");
                    }
                    FirebaseMessaging.DeliverMessage(parts[0].Trim(), parts[1].Trim());
                    return null;
                case "show":
                    return Show(Object(words, 1), Word(words, 2));
                default:
                    throw new CommandException("unknown command '" + words[0] + "'");
            }
        }
        catch (CommandException e)
        {
            return "error: " + e.Message;
        }
    }

    static string Word(string[] words, int index)
    {
        if (index >= words.Length)
        {
            // The message names the command in words[0], not the missing argument.
            throw new CommandException(words[0] + " is missing an argument");
        }
        return words[index];
    }

    static float Number(string[] words, int index)
    {
        // With InvariantCulture the decimal separator is always a dot, so "0.5" parses and "0,5"
        // does not.
        if (!float.TryParse(Word(words, index), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            throw new CommandException("'" + words[index] + "' is not a number");
        }
        return value;
    }

    /// <summary>The object with this name, an active one first.</summary>
    static GameObject Object(string[] words, int index)
    {
        string name = Word(words, index);
        // OrderBy is stable, so active objects come first and same-named ties keep AllObjects
        // order. An inactive object is still returned when no active one has the name.
        GameObject[] found = PlayerLoop.AllObjects.Where(o => o.name == name).OrderBy(o => o.activeInHierarchy ? 0 : 1).ToArray();
        if (found.Length == 0)
        {
            throw new CommandException("no object named '" + name + "'");
        }
        return found[0];
    }

    static Joystick Stick(string name)
    {
        // Takes the first object with this name that carries a Joystick, skipping same-named
        // objects that have none.
        Joystick stick = PlayerLoop.AllObjects.Where(o => o.name == name).Select(o => o.GetComponent<Joystick>()).FirstOrDefault(j => j != null);
        if (stick == null)
        {
            throw new CommandException("no stick named '" + name + "'");
        }
        return stick;
    }

    /// <summary>A UI button: calls the public method on the component of the object that has it.</summary>
    static string Press(GameObject target, string method, string argument)
    {
        // Only methods with zero or one parameter are considered; which count is used depends on
        // whether the line gave an argument.
        int count = argument == null ? 0 : 1;
        foreach (Component c in target.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(mi => mi.Name == method && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == count);
            if (m == null)
            {
                // If a component has the method name but not with this parameter count, the search
                // stops with an error instead of trying later components.
                if (c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Any(mi => mi.Name == method))
                {
                    throw new CommandException(method + (count == 0 ? " is missing an argument" : " takes no argument"));
                }
                continue;
            }
            object[] args = count == 0 ? new object[0] : new[] { Convert(argument, m.GetParameters()[0].ParameterType) };
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method is logged, not returned, so the
                // press still prints nothing.
                Debug.LogException(e.InnerException ?? e);
            }
            // Only the first component with a matching method is called.
            return null;
        }
        throw new CommandException("'" + target.name + "' has no method " + method);
    }

    static object Convert(string argument, Type type)
    {
        try
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, argument, true);
            }
            // "3" for an int parameter gives 3, and "1.5" for a float gives 1.5f, always read with
            // a dot.
            return System.Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            // A failed conversion becomes a command error naming the target type, for example
            // "'abc' is not a Int32".
            throw new CommandException("'" + argument + "' is not a " + type.Name);
        }
    }

    /// <summary>A finger taps the screen where the main camera sees the object.</summary>
    static void Tap(GameObject target)
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            throw new CommandException("no main camera is on");
        }
        Vector3 point = camera.WorldToScreenPoint(target.transform.position);
        // A z at or below zero means the point is behind the camera; x or y outside the screen
        // size means it is off screen.
        if (point.z <= 0f || point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height)
        {
            throw new CommandException("'" + target.name + "' is not on the screen");
        }
        // The click lands where the object's transform position projects, not necessarily on its
        // collider.
        Input.Click(point);
        PlayerLoop.Step();
    }

    /// <summary>One finger in the upper screen begins, moves by (dx, dy) and lifts, a frame each.</summary>
    static void Swipe(float dx, float dy)
    {
        // On an 800 by 600 screen the finger starts at (400, 450).
        var start = new Vector2(Screen.width / 2f, Screen.height * 0.75f);
        Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Began, position = start });
        PlayerLoop.Step();
        // Sets both the new position and deltaPosition, so "swipe 100 0" on that screen ends at
        // (500, 450).
        Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(start.x + dx, start.y + dy), deltaPosition = new Vector2(dx, dy) });
        PlayerLoop.Step();
        // The fingerId is the same in all three frames, so they read as one touch.
        Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Ended, position = new Vector2(start.x + dx, start.y + dy) });
        PlayerLoop.Step();
    }

    /// <summary>The player's body goes up to the object, stopping a step short and facing it.</summary>
    static void Walk(GameObject target)
    {
        PlayerController player = PlayerController.Instance;
        if (player == null)
        {
            throw new CommandException("there is no player in this scene");
        }
        Vector3 to = target.transform.position;
        Vector3 direction = to - player.transform.position;
        direction.y = 0f;
        // If the target is almost straight under the player, the player's current facing is used,
        // because a zero vector cannot be normalized or looked along.
        if (direction.magnitude < 0.01f)
        {
            direction = player.transform.forward;
            direction.y = 0f;
        }
        direction = direction.normalized;
        // The player stands one unit short of the target at the target's height. With the player
        // at (0,1,0) and the target at (0,1,5), direction is (0,0,1) and the new position is
        // (0,1,4).
        player.transform.position = to - direction;
        player.transform.rotation = Quaternion.LookRotation(direction);
        // Clears velocity so the body does not keep moving with the speed it had before being
        // placed.
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        PlayerLoop.Step();
    }

    /// <summary>Prints a value as an inspector would: Component.member[.member...].</summary>
    static string Show(GameObject target, string path)
    {
        // "Transform.position.y" reads the Transform component, then its position, then y.
        string[] names = path.Split('.');
        // A component is matched by its short type name, and "GameObject" selects the object
        // itself.
        object value = names[0] == "GameObject" ? target : target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0]);
        if (value == null)
        {
            throw new CommandException("'" + target.name + "' has no " + names[0]);
        }
        foreach (string name in names.Skip(1))
        {
            if (value == null)
            {
                throw new CommandException("cannot read " + name + " of null");
            }
            Type type = value.GetType();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo field = type.GetField(name, flags);
            // A field wins over a property with the same name, and private and static members are
            // reachable too.
            PropertyInfo property = field == null ? type.GetProperty(name, flags) : null;
            if (field != null)
            {
                value = field.GetValue(value);
            }
            else if (property != null && property.GetIndexParameters().Length == 0)
            {
                value = property.GetValue(value);
            }
            else if (value is IList list && int.TryParse(name, out int index) && index >= 0 && index < list.Count)
            {
                value = list[index];
            }
            else
            {
                throw new CommandException(type.Name + " has no member " + name);
            }
        }
        return Format(value);
    }

    static string Format(object value)
    {
        // Uses UnityEngine.Object's own equality, so any object it reports as null prints "null".
        if (value == null || (value is UnityEngine.Object o && o == null))
        {
            return "null";
        }
        // Collections other than strings print their items recursively; an int array {1, 2} prints
        // as "[1, 2]".
        if (value is IEnumerable items && !(value is string))
        {
            return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
        }
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
