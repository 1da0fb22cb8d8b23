/*
 * Drives the robotics map panel inside a host GUI with the map files in Assets/Resources. It
 * checks the generated floors and walls and what Release leaves in the scene.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace AssetbundleEditor.Tests
{
    /// <summary>J12: the robotics map panel in a host window's GUI.</summary>
    public class RoboticsMapTests
    {
        [Fact]
        public void GenerateBuildsFloorsAndWallsFromResourcesAndLeavesThemInTheScene()
        {
            Editor.NewProject();
            Editor.WriteMap("Assets/Resources/");
            RoboticsMapBuilderEditor panel = new RoboticsMapBuilderEditor();
            panel.Init();
            panel.Clicked = true;

            Assert.True(EditorLoop.Run("Generate", panel.Setting));

            GameObject[] objects = Object.FindObjectsOfType<GameObject>();
            Assert.Equal(new[] { "f1", "f2", "w1", "w2" }, objects.Select(go => go.name));
            Assert.All(objects, go => Assert.Equal(go.GetComponent<MeshFilter>().sharedMesh, go.GetComponent<MeshCollider>().sharedMesh));
            // w2 is a wall, so its mesh has eight vertices, the footprint and the same four
            // corners raised.
            Assert.Equal(8, objects[3].GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            panel.Release();
            // Release keeps the generated objects, so all four remain.
            Assert.Equal(4, Object.FindObjectsOfType<GameObject>().Length);
        }

        [Fact]
        public void ReleaseBeforeAnyGenerateLeavesNothingToClear()
        {
            RoboticsMapBuilderEditor panel = new RoboticsMapBuilderEditor();
            panel.Init();

            Assert.Null(Record.Exception(() => panel.Release()));
        }
    }
}
