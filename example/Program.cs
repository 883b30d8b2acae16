using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    /// <summary>
    /// Does the engine's part: loads "menu" (or the scene named as the first argument), then reads
    /// one command a line from standard input and runs a frame after each. `Type.Method args`
    /// clicks a button wired to that public method on the first active component of that type;
    /// `axis Name value` moves the virtual joystick; `wait seconds` runs frames; `show` prints each
    /// active Text and TextMesh.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Register();
            Engine.Load(args.Length > 0 ? args[0] : "menu");
            Engine.Step();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                Command(words);
                Engine.Step();
            }
            // As Unity does when the application quits.
            PlayerPrefs.Save();
        }

        static void Command(string[] w)
        {
            if (w[0] == "axis") CrossPlatformInputManager.SetAxis(w[1], Number(w[2]));
            else if (w[0] == "wait") Engine.Run(Number(w[1]));
            else if (w[0] == "show")
            {
                foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
                    Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " | "));
                foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
                    Console.WriteLine("  " + t.name + ": " + t.text);
            }
            else Click(w);
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void Click(string[] w)
        {
            string[] name = w[0].Split('.');
            Type type = typeof(MenuManager).Assembly.GetType(name[0]);
            MethodInfo method = type == null || name.Length != 2 ? null : type.GetMethods().FirstOrDefault(m => m.Name == name[1] && m.GetParameters().Length == w.Length - 1);
            UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
            if (method == null || target == null)
            {
                Console.WriteLine("  no such button here: " + w[0]);
                return;
            }
            ParameterInfo[] p = method.GetParameters();
            object[] args = p.Select((x, i) => Convert.ChangeType(w[i + 1], x.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
