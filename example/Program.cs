// The start: builds the scene named by the argument (battle by default; gameover, training) and
// plays it from typed commands, one a line, until the input ends. See README.md.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Load(args.Length > 0 ? args[0] : "battle");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("cannot read: " + line);
            }
        }
    }

    public static void Run(string[] w)
    {
        Func<int, float> number = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length > 0 ? w[0] : "")
        {
            case "step":
                Steps(int.Parse(w[1]));
                break;
            case "wait":
                Steps((int)Math.Round(number(1) / Host.step));
                break;
            case "key":
                Host.Press(Enum.Parse<KeyCode>(w[1], true));
                break;
            case "click":
                Host.Click(0, number(1), number(2));
                break;
            case "rclick":
                Host.Click(1, number(1), number(2));
                break;
            case "drag":
                GameObject.Find("Selection Box").GetComponent<SelectionBox>().Drag(new Vector3(number(1), number(2), 0), new Vector3(number(3), number(4), 0));
                Host.Step();
                break;
            case "button":
                Button button = GameObject.Find(w[1])?.GetComponent<Button>();
                if (button != null && button.enabled)
                {
                    Host.Push(button);
                }
                else
                {
                    Console.WriteLine("no enabled button " + w[1]);
                }
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Step();
        }
    }

    // What a player would see: the screen's texts, the open panels, the resources, and each active
    // object with the public number, bool and text fields of its scripts.
    static void Show()
    {
        Console.WriteLine($"time {Host.time:F2}s, loaded scene {SceneManager.loadedScene}");
        Text timer = GameObject.Find("Timer")?.GetComponent<Text>();
        if (timer != null)
        {
            Console.WriteLine("timer " + timer.text);
        }
        UIController ui = UIController.controller;
        if (ui != null && ui.gameObject.activeInHierarchy)
        {
            Console.WriteLine($"info: {ui.InfoTitle.text} - {ui.InfoText.text}");
            Console.WriteLine("panels open: " + string.Join(", ", ui.Panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
            Console.WriteLine($"food {ui.Resources[0]}, stone {ui.Resources[1]}, wood {ui.Resources[2]}");
        }
        foreach (GameObject g in Host.Objects())
        {
            var fields = g.GetComponents<MonoBehaviour>().Where(b => b.GetType().Namespace == null)
                .Select(b => b.GetType().Name + " " + string.Join(" ", b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Where(f => f.DeclaringType.Namespace == null && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)))
                    .Select(f => f.Name + "=" + f.GetValue(b))));
            Console.WriteLine($"  {g.name} {g.transform.position} {string.Join("; ", fields)}");
        }
    }
}
