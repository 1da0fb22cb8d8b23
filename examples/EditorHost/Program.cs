// The start: plays the Unity editor's part around the AssetBundle Editor window, with the
// stand-in of stubs/Unity.
//   dotnet run --project examples/EditorHost -- PROJECT_FOLDER [ACTION ...]
// opens PROJECT_FOLDER as the project, calls the menu item Build/AssetBundles/AssetBundle Editor,
// runs one window frame per ACTION and one after them, and prints the last frame's controls.
using System;
using System.Linq;
using System.Reflection;
using UnityEditor;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: EditorHost PROJECT_FOLDER [ACTION ...]");
    return 2;
}

EditorLoop.OpenProject(args[0]);
Assembly.Load("AssetbundleEditor");
EditorLoop.OpenMenu("Build/AssetBundles/AssetBundle Editor");
foreach (string strAction in args.Skip(1))
{
    Console.WriteLine("> " + strAction);
    if (!EditorLoop.Frame(strAction))
    {
        Console.WriteLine("(no control answers '" + strAction + "')");
    }
}
EditorLoop.Frame();
Console.WriteLine("--- window ---");
foreach (string strLine in EditorLoop.Lines)
{
    Console.WriteLine(strLine);
}
return 0;
