/*
 * Round-trips one small Vehicle through DataManager's binary and JSON save and load calls and
 * checks the folders they land in, then checks Util's network file name and Utility's platform
 * name. Each file test starts a fresh project with Editor.NewProject, so relative paths such as
 * Assets/Data resolve inside that project.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace AssetbundleEditor.Tests
{
    /// <summary>J13 and J14: DataManager's files, Util and Utility.</summary>
    public class DataTests
    {
        public class Vehicle
        {
            public string name;
            public List<float> speeds;
        }

        /// <summary>
        /// The same vehicle as the Json text below, so a save of either one can be checked against
        /// the other's fields.
        /// </summary>
        static readonly Vehicle s_car = new Vehicle { name = "Car1", speeds = new List<float> { 1.5f, 3f } };

        const string Json = "{\"name\":\"Car1\",\"speeds\":[1.5,3.0]}";

        [Fact]
        public void BinarySerializeIsReadBackUnderAssets()
        {
            Editor.NewProject();

            // The folder "/Data/" is joined under Assets, as the File.Exists check below shows.
            DataManager.BinarySerialize(s_car, "/Data/", "car.json");

            Assert.True(File.Exists("Assets/Data/car.json"));
            Vehicle car = DataManager.BinaryDeserialize<Vehicle>("/Data/", "car.json");
            Assert.Equal("Car1", car.name);
            Assert.Equal(new List<float> { 1.5f, 3f }, car.speeds);
        }

        [Fact]
        public void CreateJsonFileIsReadBackByTheThreeLoaders()
        {
            Editor.NewProject();

            DataManager.CreateJsonFile("Data", "sub/car.json", Json);

            // Read back as "subcar.json", so the test expects the slash in "sub/car.json" to make
            // no subfolder.
            Assert.Equal(Json, DataManager.LoadJsonFileToString("Data", "subcar.json"));
            Assert.Equal("Car1", DataManager.LoadJsonFile<Vehicle>("Data", "subcar.json").name);
            Assert.Equal(3f, DataManager.LoadJsonFile2<Vehicle>("/Data/", "subcar.json").speeds[1]);
        }

        [Fact]
        public void CreateJsonPathFileSavesFourLevelsAboveAssets()
        {
            Editor.NewProject();

            DataManager.CreateJsonPathFile("Vehicles", "car.json", Json);

            // The project lies at a/b/c/project, so three folders up from it is "a", four levels
            // above Assets and still inside the test's own temp folder.
            string strFolder = Path.GetFullPath("../../../SaveFile/Vehicles/");
            Assert.Equal(strFolder, Path.GetFullPath(DataManager.GetFolderPath("Vehicles")));
            Assert.Equal(Json, File.ReadAllText(strFolder + "car.json"));
            Assert.Equal("Car1", DataManager.LoadJsonPathFile<Vehicle>("Vehicles", "car.json").name);
        }

        [Fact]
        public void GetNetworkFileNameFallsBackWithAWarning()
        {
            Assert.Equal("NetworkInfo_Car1.json", Util.GetNetworkFileName("Car1"));
            string strFileName = null;
            string strLog = Editor.Console(() => strFileName = Util.GetNetworkFileName(""));
            Assert.Equal("Network.json", strFileName);
            Assert.Contains("Warning: GetNetworkFileName", strLog);
        }

        [Fact]
        public void GetPlatformNameIsNullInTheEditor()
        {
            Assert.Null(Utility.GetPlatformName());
        }
    }
}
