/*
 * The start: plays Unity's part. Registers one builder per scene (the objects a scene file would
 * hold), loads scene 0 and steps frames at 30 per second. Typed input stands in for touches:
 * "Target.Method [args]" calls that public method on the open panel named Target, or else on the
 * active component of type Target ("Type#n": the n-th of them); "wait N" runs N seconds; end of input quits.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            Run(2f);

            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            bool interactive = !Console.IsInputRedirected;
            while (!lines.IsCompleted && !StandIn.QuitRequested)
            {
                if (lines.TryTake(out string line))
                {
                    Console.WriteLine("> " + line);
                    Execute(line);
                }
                else
                {
                    StandIn.Step(FrameTime);
                    if (interactive) Thread.Sleep(33);
                }
            }
            if (!StandIn.QuitRequested)
                Run(1f);
            return 0;
        }

        /// <summary>Steps frames for the given game seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !StandIn.QuitRequested; t += FrameTime)
                StandIn.Step(FrameTime);
        }

        /// <summary>Runs one typed command; returns what the called method returned.</summary>
        public static object Execute(string line)
        {
            string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            if (parts[0] == "wait")
            {
                Run(parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f);
                return null;
            }
            int dot = parts[0].LastIndexOf('.');
            if (dot <= 0)
            {
                Console.WriteLine("Unknown command: " + line);
                return null;
            }
            string target = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1);
            string[] args = parts.Skip(1).ToArray();
            MonoBehaviour component = FindTarget(target);
            if (component == null)
            {
                Console.WriteLine("No open panel or active component named " + target);
                return null;
            }
            MethodInfo info = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
            if (info == null)
            {
                Console.WriteLine(target + " has no method " + method + " taking " + args.Length + " argument(s)");
                return null;
            }
            ParameterInfo[] pars = info.GetParameters();
            object[] values = pars.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            object result = null;
            try
            {
                result = info.Invoke(info.IsStatic ? null : component, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            if (info.ReturnType != typeof(void))
                Console.WriteLine(target + "." + method + " = " + result);
            StandIn.Step(FrameTime);
            return result;
        }

        /// <summary>The open panel named target, or the active component of type target; "Type#n" is the n-th one.</summary>
        static MonoBehaviour FindTarget(string target)
        {
            MonoBehaviour[] all = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
            string[] nth = target.Split('#');
            int n = nth.Length > 1 ? int.Parse(nth[1], CultureInfo.InvariantCulture) : 1;
            return all.FirstOrDefault(c => c is FenleLio.UI.UI_PanelBase && c.name == target && FenleLio.UI.CanvasController.Instance.IsPanelActive(c.name))
                ?? all.Where(c => c.GetType().Name == nth[0] && c.isActiveAndEnabled).Skip(n - 1).FirstOrDefault();
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(string)) return text;
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
