// Stand-in for Unity (UnityEngine, UnityEditor): the immediate-mode editor GUI, events, editor
// windows, the scene view and the editor's own loop, only the members that src/ calls. Controls
// draw nothing: each returns its value unchanged unless this frame's input names it, and each is
// recorded as a text line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEditor;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown,
        Repaint,
        Layout,
    }

    public class Event
    {
        public static Event current;

        public EventType type;
        public int button;
        public Vector2 mousePosition;
    }

    public enum TextAnchor
    {
        MiddleCenter,
    }

    public class GUIStyle
    {
        public TextAnchor alignment;

        public GUIStyle(string styleName)
        {
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static Color backgroundColor = Color.white;
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GuiInput.Record("Button", text);
            return GuiInput.Press(text);
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            selected = GuiInput.Pick(texts, selected);
            GuiInput.Record("Toolbar", GuiInput.Choice(selected, texts));
            return selected;
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
        }

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    /// <summary>This frame's user input and the controls recorded so far.</summary>
    internal static class GuiInput
    {
        internal static readonly List<string> s_listLine = new List<string>();
        internal static bool s_bUsed;
        static string s_strText;
        static string s_strValue;
        static int s_iNth;
        static int s_iSeen;

        /// <summary>TEXT or LABEL=VALUE, with an optional #N for the N-th matching control.</summary>
        internal static void Set(string strAction)
        {
            s_bUsed = false;
            s_iSeen = 0;
            s_iNth = 1;
            s_strValue = null;
            s_strText = null;
            if (strAction == null)
            {
                return;
            }
            Match nth = Regex.Match(strAction, @"^(.*)#(\d+)$");
            if (nth.Success)
            {
                strAction = nth.Groups[1].Value;
                s_iNth = int.Parse(nth.Groups[2].Value);
            }
            int iEqual = strAction.IndexOf('=');
            s_strText = Norm(iEqual < 0 ? strAction : strAction.Substring(0, iEqual));
            s_strValue = iEqual < 0 ? null : strAction.Substring(iEqual + 1).Trim();
        }

        /// <summary>Spaces around the text and a trailing ':' are ignored.</summary>
        internal static string Norm(string strText) => (strText ?? string.Empty).Trim().TrimEnd(':').Trim();

        static bool Take(bool bMatch)
        {
            if (!bMatch || s_bUsed || ++s_iSeen < s_iNth)
            {
                return false;
            }
            s_bUsed = true;
            return true;
        }

        /// <summary>A button, fold-out or toggle whose text the input names.</summary>
        internal static bool Press(string strText) => s_strValue == null && Take(s_strText != null && Norm(strText) == s_strText);

        /// <summary>The option of a toolbar or popup that the input names, else the current one.</summary>
        internal static int Pick(string[] options, int iCurrent)
        {
            int iOption = s_strValue != null || s_strText == null ? -1 : Array.FindIndex(options, o => Norm(o) == s_strText);
            return Take(iOption >= 0) ? iOption : iCurrent;
        }

        /// <summary>The value that LABEL=VALUE gives the field with that label, else null.</summary>
        internal static string Field(string strLabel) => s_strValue != null && Take(Norm(strLabel) == s_strText) ? s_strValue : null;

        internal static string Choice(int iSelected, string[] options)
        {
            string strSelected = iSelected >= 0 && iSelected < options.Length ? options[iSelected] : string.Empty;
            return strSelected + " (options: " + string.Join(", ", options) + ")";
        }

        internal static void Record(string strKind, string strText)
        {
            s_listLine.Add(new string(' ', 2 * EditorGUI.indentLevel) + "[" + strKind + "] " + strText);
        }

        internal static void Record(string strKind, string strLabel, string strValue)
        {
            Record(strKind, (Norm(strLabel).Length > 0 ? Norm(strLabel) + ": " : string.Empty) + strValue);
        }
    }
}

namespace UnityEditor
{
    using UnityEngine;
    using Object = UnityEngine.Object;

    public static class EditorGUI
    {
        public static int indentLevel;
    }

    public static class EditorGUILayout
    {
        public static void Space(float width = 6f)
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void LabelField(string label, params GUILayoutOption[] options) => GuiInput.Record("Label", label);

        public static void LabelField(string label, GUIStyle style, params GUILayoutOption[] options) => GuiInput.Record("Label", label);

        public static int Popup(int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options) => Popup(string.Empty, selectedIndex, displayedOptions);

        public static int Popup(string label, int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options)
        {
            selectedIndex = GuiInput.Pick(displayedOptions, selectedIndex);
            GuiInput.Record("Popup", label, GuiInput.Choice(selectedIndex, displayedOptions));
            return selectedIndex;
        }

        /// <summary>Set by LABEL=NAME.</summary>
        public static Enum EnumPopup(string label, Enum selected, params GUILayoutOption[] options)
        {
            string strValue = GuiInput.Field(label);
            selected = strValue == null ? selected : (Enum)Enum.Parse(selected.GetType(), strValue);
            string[] names = Enum.GetNames(selected.GetType());
            GuiInput.Record("EnumPopup", label, GuiInput.Choice(Array.IndexOf(names, selected.ToString()), names));
            return selected;
        }

        public static bool Foldout(bool foldout, string content)
        {
            foldout ^= GuiInput.Press(content);
            GuiInput.Record("Foldout", GuiInput.Norm(content) + (foldout ? " (open)" : " (closed)"));
            return foldout;
        }

        public static bool Toggle(string label, bool value, params GUILayoutOption[] options)
        {
            value ^= GuiInput.Press(label);
            GuiInput.Record("Toggle", label, value.ToString());
            return value;
        }

        public static Object ObjectField(string label, Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options)
        {
            GuiInput.Record("ObjectField", label, obj == null ? "None" : obj.name);
            return obj;
        }

        /// <summary>Set by LABEL=x,y,z.</summary>
        public static Vector3 Vector3Field(string label, Vector3 value, params GUILayoutOption[] options)
        {
            float[] xyz = GuiInput.Field(label)?.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            value = xyz == null ? value : new Vector3(xyz[0], xyz[1], xyz[2]);
            GuiInput.Record("Vector3Field", label, value.ToString());
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public string menuItem;

        public MenuItem(string itemName)
        {
            menuItem = itemName;
        }
    }

    public class EditorWindow : Object
    {
        public GUIContent titleContent = new GUIContent(string.Empty);
        public Vector2 minSize;

        /// <summary>Creates the window once and sends it OnEnable.</summary>
        public static EditorWindow GetWindow(Type t)
        {
            EditorWindow window = EditorLoop.s_listWindow.FirstOrDefault(w => w.GetType() == t);
            if (window == null)
            {
                window = (EditorWindow)Activator.CreateInstance(t, true);
                EditorLoop.s_listWindow.Add(window);
                window.Send("OnEnable");
            }
            return window;
        }

        public void Show()
        {
        }

        public void Repaint()
        {
        }

        internal void Send(string strMessage)
        {
            GetType().GetMethod(strMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>The scene view looks straight down.</summary>
    public class SceneView
    {
        public static Action<SceneView> duringSceneGui;
    }

    public static class HandleUtility
    {
        /// <summary>A ray from (x, 1000, y) pointing down.</summary>
        public static Ray GUIPointToWorldRay(Vector2 position) => new Ray(new Vector3(position.x, 1000f, position.y), Vector3.down);
    }

    /// <summary>
    /// The editor's own part: opening a project and a menu item, and running window frames with one
    /// user action each (TEXT, LABEL=VALUE, either with #N, scene:X,Z or close).
    /// </summary>
    public static class EditorLoop
    {
        internal static readonly List<EditorWindow> s_listWindow = new List<EditorWindow>();

        /// <summary>The controls of the last frame, in order.</summary>
        public static IReadOnlyList<string> Lines => GuiInput.s_listLine;

        /// <summary>
        /// Makes the folder (created if need be) the current project, with Assets and a TagManager,
        /// and starts with no window and an empty scene.
        /// </summary>
        public static void OpenProject(string strFolder)
        {
            s_listWindow.ToList().ForEach(Close);
            GameObject.s_listScene.ToList().ForEach(Object.DestroyImmediate);
            Directory.CreateDirectory(strFolder);
            Directory.SetCurrentDirectory(strFolder);
            Directory.CreateDirectory("Assets");
            if (!File.Exists(ProjectSettings.FileOf("TagManager")))
            {
                ProjectSettings.Write("TagManager", ProjectSettings.Read("TagManager"));
            }
            EditorUserBuildSettings.SwitchActiveBuildTarget(BuildTargetGroup.Standalone, BuildTarget.StandaloneWindows64);
        }

        /// <summary>Calls the method marked [MenuItem(path)], as Unity's menu does.</summary>
        public static void OpenMenu(string strPath)
        {
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(EditorLoop).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .First(m => m.GetCustomAttribute<MenuItem>()?.menuItem == strPath)
                .Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>One frame of each open window with the action; false when nothing took it.</summary>
        public static bool Frame(string strAction = null)
        {
            if (strAction == "close")
            {
                s_listWindow.ToList().ForEach(Close);
                GuiInput.s_listLine.Clear();
                return true;
            }
            Match click = Regex.Match(strAction ?? string.Empty, @"^scene:\s*(-?[\d.]+)\s*,\s*(-?[\d.]+)$");
            if (click.Success)
            {
                Click(float.Parse(click.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(click.Groups[2].Value, CultureInfo.InvariantCulture), 0);
                strAction = null;
            }
            bool bUsed = strAction == null;
            foreach (EditorWindow window in s_listWindow.ToList())
            {
                bUsed |= Run(strAction, () => window.Send("OnGUI"));
            }
            return bUsed;
        }

        /// <summary>One GUI frame of a window or panel: a layout pass, then the pass that takes the action.</summary>
        public static bool Run(string strAction, Action onGUI)
        {
            Event.current = new Event { type = EventType.Layout };
            GuiInput.Set(null);
            onGUI();
            Event.current = new Event { type = EventType.Repaint };
            GuiInput.Set(strAction);
            GuiInput.s_listLine.Clear();
            onGUI();
            return GuiInput.s_bUsed;
        }

        /// <summary>A mouse click in the scene view at world (x, z), sent through SceneView.duringSceneGui.</summary>
        public static void Click(float x, float z, int button)
        {
            Event.current = new Event { type = EventType.MouseDown, button = button, mousePosition = new Vector2(x, z) };
            SceneView.duringSceneGui?.Invoke(new SceneView());
        }

        static void Close(EditorWindow window)
        {
            window.Send("OnDestroy");
            window.m_bDestroyed = true;
            s_listWindow.Remove(window);
        }
    }
}
