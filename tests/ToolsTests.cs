// Tables, pool, messages, singletons and paths, through the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using EvriDor;
using EvriDor.Example;
using EvriDor.Pool;
using EvriDor.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ToolsTests : Stage
    {
        /// <summary>
        /// The tests expect a title row, then names, then types, then data. The NOTVAR column is
        /// left out of the generated class, the blank line is dropped, and Bob's hp of "x" yields
        /// -1.
        /// </summary>
        private const string Table = "Items table\nid,name,hp,note\nint,string,float,NOTVAR\n1,Ann,2.5,a\n\n2,Bob,x,b\n";

        /// <summary>
        /// Counts occurrences of the line followed by a newline: two occurrences split the log into
        /// three pieces, which gives 2.
        /// </summary>
        private static int Count(StringWriter log, string line)
        {
            return log.ToString().Split(line + Environment.NewLine).Length - 1;
        }

        [Fact]
        public void TableLoadsAndWritesItsDataClass()
        {
            string[] names = null, types = null;
            // LoadFile fills names and types through ref, and CreateClass then uses them.
            var rows = CSVReader.Instance.LoadFile(Table, ref names, ref types);
            DataClassCreator.CreateClass(Folder + "/", "Item", names, types);
            Assert.Equal("public class Item : GameData\n{\n    public int id { get; set; }\n    public string name { get; set; }\n" +
                "    public float hp { get; set; }\n}\n", File.ReadAllText(Path.Combine(Folder, "Item.cs")));
            Assert.Equal("Ann", CSVReader.Instance.GetString(rows, "1", 1));
            Assert.Equal(2.5f, CSVReader.Instance.GetFloat(rows, "1", 2));
        }

        [Fact]
        public void TableKeepsHeaderRowsByFirstCellAndGivesMinusOneForNoNumber()
        {
            string[] names = null, types = null;
            CSVReader csv = CSVReader.Instance;
            var rows = csv.LoadFile(Table, ref names, ref types);
            // Rows are keyed by their first cell, header rows included.
            Assert.Equal(new[] { "Items table", "id", "int", "1", "2" }, rows.Keys);
            Assert.Equal("string", csv.GetString(rows, "int", 1));
            Assert.Equal(2, csv.GetInt(rows, "2", 0));
            // "2.5" is not an int, so GetInt gives -1, just as "Bob" and "x" do below.
            Assert.Equal(-1, csv.GetInt(rows, "1", 2));
            Assert.Equal(-1, csv.GetInt(rows, "2", 1));
            Assert.Equal(-1f, csv.GetFloat(rows, "2", 2));
            Assert.Null(csv.LoadFile("", ref names, ref types));
            // The repeated first cell "a" is the case expected to throw.
            Assert.Throws<ArgumentException>(() => csv.LoadFile("a,1\nb\nc\na,2", ref names, ref types));
        }

        [Fact]
        public void PoolExampleClonesBallsThatRecycleThemselvesAfterThreeSeconds()
        {
            // The prefab sits at a Resources path so the pool can load it by name.
            GameObject prefab = Prefab("Prefabs/PlayerBall_01", typeof(PoolClearBall));
            new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(1f, 2f, -10f);
            Make<PoolExample>();
            Frames(1);
            GameObject ball = UnityEngine.Object.FindObjectOfType<PoolClearBall>().gameObject;
            Assert.Equal(("PlayerBall_01", new Vector3(1f, 2f, -10f)), (ball.name, ball.transform.position));
            // 25 frames of 0.1 s make 2.5 s, short of the three seconds, so the ball is still
            // active.
            Frames(25, 0.1f);
            Assert.True(ball.activeSelf);
            // Ten more frames reach 3.5 s, past the three seconds, so the ball has returned
            // inactive under the pool object.
            Frames(10, 0.1f);
            Transform pool = WObjectPool.Instance.ObjectPool.transform;
            Assert.Equal(10, pool.childCount);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PoolClearBall>());
            Assert.Equal((false, pool), (ball.activeSelf, ball.transform.parent));

            // GetObj hands back an active object that stays parented under the pool.
            GameObject again = WObjectPool.Instance.GetObj("PlayerBall_01");
            Assert.Equal((true, pool), (again.activeSelf, again.transform.parent));
            Assert.Same(prefab, WObjectPool.Instance.GetPrefab("PlayerBall_01"));
        }

        [Fact]
        public void ReceiverLogsEachArgumentOfEverySendUntilItIsGone()
        {
            var log = new StringWriter();
            Console.SetOut(log);
            var receiver = Make<ReceiverExample>();
            Make<SenderExample>();
            // After two frames, each argument line appears twice.
            Frames(2);
            Assert.Equal(2, Count(log, "Msg is :This is a test"));
            Assert.Equal(2, Count(log, "Msg is :1"));
            UnityEngine.Object.DestroyImmediate(receiver.gameObject);
            Frames(2);
            // Once the receiver is destroyed, further frames add no lines.
            Assert.Equal(2, Count(log, "Msg is :1"));
        }

        [Fact]
        public void SingletonExampleLogsThroughItsSingletonOnce()
        {
            var log = new StringWriter();
            Console.SetOut(log);
            Make<SingletonExample>();
            Frames(3);
            // Three frames still log "singleton" only once.
            Assert.Equal(1, Count(log, "singleton"));
            Assert.NotNull(GameObject.Find("DebugMgr"));
        }

        /// <summary>
        /// The attribute path places the singleton's object at Root/Probe.
        /// </summary>
        [WMonoSingletonPath("Root/Probe")]
        public class Probe : WSingleton<Probe>
        {
            public int inits;

            /// <summary>
            /// Counting init calls lets the test check that initialisation runs once per instance.
            /// </summary>
            public override void OnSingletonInit() { inits++; }
        }

        [Fact]
        public void SingletonIsMadeOnceKeptAcrossScenesAndMadeAgainAfterDispose()
        {
            Probe first = Probe.Instance;
            Assert.Same(first, Probe.Instance);
            Assert.Equal(1, first.inits);
            Assert.Same(first.gameObject, GameObject.Find("Root/Probe"));
            SceneManager.LoadScene("Other");
            Frames(1);
            Assert.Same(first, Probe.Instance);

            // Right after Dispose the old instance is still returned; only after a frame is a new
            // one made.
            first.Dispose();
            Assert.Same(first, Probe.Instance);
            Frames(1);
            Probe second = Probe.Instance;
            Assert.NotSame(first, second);
            Assert.Equal(1, second.inits);

            // In unit test mode, Dispose removes Root at once and the next Instance is a new
            // object.
            WSingletonCreator.IsUnitTestMode = true;
            second.Dispose();
            Assert.Null(GameObject.Find("Root"));
            Assert.NotSame(second, Probe.Instance);
        }

        [Fact]
        public void PathsPerPlatformAndFolders()
        {
            // Paths are rooted at Folder through the UNITY_DATA_PATH that Stage sets.
            string wab = Folder + "/StreamingAssets/WAB/";
            Assert.Equal(wab + "Android", WPath.ABBuildOutPutDir(RuntimePlatform.Android));
            Assert.Equal(wab + "iOS", WPath.ABBuildOutPutDir(RuntimePlatform.IPhonePlayer));
            Assert.Equal(wab + "OSX", WPath.ABBuildOutPutDir(RuntimePlatform.OSXEditor));
            Assert.Equal(wab + "Windows", WPath.ABBuildOutPutDir(RuntimePlatform.WindowsPlayer));
            Assert.Null(WPath.ABBuildOutPutDir(RuntimePlatform.LinuxPlayer));
            Assert.Equal(Folder + "/Data/Res/WAB", WPath.SrcABDir);
            Assert.Equal(Folder + "/Res/CSV/", WPath.CsvFilePath);
            Assert.Equal(Folder + "/Res/Json/", WPath.JsonFilePath);
            Assert.Equal(Folder, WPath.CsvCreateClassPath);
        }
    }
}
