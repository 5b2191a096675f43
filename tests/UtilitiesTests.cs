using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Syromex.Library;
using DORLAVIO.Utilities;
using Microsoft.Win32;
using Xunit;
using ZALRELIN.Common;

namespace Syromex.Library.Tests
{
    public class XmlUtilsTests
    {
        private static XmlElement NewRoot(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void XmlUtilsGetsSetsFindsCreatesAndRemovesChildren()
        {
            var root = NewRoot("<root><Name>first</Name><!--note--></root>");
            Assert.Equal("first", XmlUtils.GetChildText(root, "name"));
            Assert.Equal("none", XmlUtils.GetChildText(root, "missing", "none"));
            Assert.Equal(7, XmlUtils.GetChildValue(root, "missing", 7));

            XmlUtils.SetChildText(root, "Name", "second");
            XmlUtils.SetChildValue(root, "Count", 3);
            XmlUtils.SetChildValue(root, "Empty", (object)null);
            Assert.Equal("second", XmlUtils.GetChildValue(root, "NAME", null));
            Assert.Equal("3", XmlUtils.GetChildText(root, "count"));
            Assert.Equal(string.Empty, XmlUtils.FindChild(root, "Empty").InnerText);

            var added = XmlUtils.AddChild(root, "Name");
            Assert.Equal(2, root.GetElementsByTagName("Name").Count);
            Assert.Same(XmlUtils.FindChild(root, "Name"), XmlUtils.GetOrCreateChild(root, "name"));
            Assert.NotSame(added, XmlUtils.FindChild(root, "Name"));

            XmlUtils.RemoveChild(root, "count");
            Assert.Null(XmlUtils.FindChild(root, "Count"));
        }

        [Fact]
        public void XmlHelperReadsWithDefaultsAndImportsNodes()
        {
            var root = NewRoot("<root ID='0x1F' alt='$10' bad='0xZZ'><Item a='1'><Sub>text</Sub></Item></root>");
            Assert.Equal("0x1F", XmlHelper.GetAttribute(root, "id"));
            Assert.Equal("$10", XmlHelper.GetAttribute(root, "missing", "ALT"));
            Assert.Null(XmlHelper.GetAttribute(root, "missing"));
            Assert.Equal(31, XmlHelper.ParseInt(XmlHelper.GetAttribute(root, "id"), -1));
            Assert.Equal(16, XmlHelper.ParseInt("$10", -1));
            Assert.Equal(42, XmlHelper.ParseInt("42", -1));
            Assert.Equal(-1, XmlHelper.ParseInt("0xZZ", -1));
            Assert.Equal(-1, XmlHelper.ParseInt("$Q", -1));
            Assert.Equal(-1, XmlHelper.ParseInt("abc", -1));
            Assert.Equal(string.Empty, XmlHelper.GetChildText(root, "none"));

            XmlHelper.SetChildText(root, "Name", "n");
            Assert.Equal("n", XmlHelper.GetChildText(root, "NAME"));

            var other = new XmlDocument();
            other.LoadXml("<target/>");
            var item = XmlHelper.FindChild(root, "item");
            var imported = XmlHelper.ImportNode(other, item, item.Prefix, item.LocalName, item.NamespaceURI, true);
            other.DocumentElement.AppendChild(imported);
            Assert.Equal("<target><Item a=\"1\"><Sub>text</Sub></Item></target>", other.OuterXml);
            Assert.Same(other, imported.OwnerDocument);

            var error = Assert.Throws<InvalidOperationException>(() => XmlHelper.ImportNode(other, null, "", "x", "", true));
            Assert.Equal("Cannot import a null node.", error.Message);
            var document = Assert.Throws<InvalidOperationException>(() => XmlHelper.ImportNode(other, root.OwnerDocument, "", "x", "", true));
            Assert.Equal("Cannot import nodes of type 'Document'.", document.Message);
        }
    }

    public enum Shade
    {
        [XmlEnum("light-shade")] Light,
        [XmlEnum("dark-shade")] Dark
    }

    public class Entry
    {
        [KeyFieldAttribute] public int Id;
        public string Label;
    }

    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public double Ratio { get; set; }
        public Shade Shade { get; set; }
        public byte[] Data { get; set; }
        [XmlArrayItem("Entry")] public List<Entry> Entries { get; set; } = new List<Entry>();
        [XmlAttribute("version")] public string Version { get; set; }
        [XmlIgnore] public string Hidden { get; set; }
        public Entry Main { get; set; }
        public List<Entry> Others { get; set; } = new List<Entry>();
        [XmlElement] public Entry[] Extras { get; set; }
        public int? Limit { get; set; }
        public int[] Scores { get; set; }
        public List<int> Counts { get; set; } = new List<int>();
        public Tone Pitch { get; set; }

        public enum Tone
        {
            [XmlEnum("lo")] Low,
            [XmlEnum("hi")] High
        }
    }

    public class SubEntry : Entry
    {
    }

    public class XmlSerializerTests
    {
        private static XmlElement NewRoot()
        {
            var document = new XmlDocument();
            document.LoadXml("<Sample/>");
            return document.DocumentElement;
        }

        [Fact]
        public void WritesAndReadsBackAnObject()
        {
            var sample = new Sample
            {
                Name = "demo", Count = 5, Ratio = 0.25, Shade = Shade.Dark, Data = new byte[] { 1, 2, 250 },
                Version = "2", Hidden = "secret", Main = new SubEntry { Id = 9, Label = "main" },
                Entries = { new Entry { Id = 1, Label = "one" }, new Entry { Id = 2, Label = "two" } },
                Others = { new Entry { Id = 3, Label = "three" } }, Extras = new[] { new Entry { Id = 4 }, new Entry { Id = 5 } },
                Limit = 12, Pitch = Sample.Tone.High, Scores = new[] { 7, 8 }, Counts = { 3 }
            };
            var root = NewRoot();
            var serializer = new Syromex.Library.XmlSerializer();
            serializer.Serialize(root, sample);
            Assert.Equal("2", root.GetAttribute("version"));
            Assert.Equal("dark-shade", root["Shade"].InnerText);
            Assert.Null(root["Hidden"]);

            var back = (Sample)serializer.Deserialize(root, typeof(Sample));
            Assert.Equal("demo", back.Name);
            Assert.Equal(5, back.Count);
            Assert.Equal(0.25, back.Ratio);
            Assert.Equal(Shade.Dark, back.Shade);
            Assert.Equal(new byte[] { 1, 2, 250 }, back.Data);
            Assert.Equal("2", back.Version);
            Assert.Null(back.Hidden);
            Assert.Equal("main", back.Main.Label);
            Assert.Equal(new[] { "one", "two" }, back.Entries.ConvertAll(e => e.Label));
            Assert.Equal(2, back.Entries[1].Id);
            Assert.Equal("three", back.Others[0].Label);
            Assert.Equal(new[] { 4, 5 }, Array.ConvertAll(back.Extras, e => e.Id));
            Assert.Equal(12, back.Limit);
            Assert.Equal(Sample.Tone.High, back.Pitch);
            Assert.Equal(new[] { 7, 8 }, back.Scores);
            Assert.Equal(new List<int> { 3 }, back.Counts);
        }

        [Fact]
        public void DiffFormWritesChangedMembersAndKeyFields()
        {
            var reference = new Sample { Name = "same", Count = 1, Shade = Shade.Light, Main = new Entry { Id = 4, Label = "old" } };
            var changed = new Sample { Name = "same", Count = 2, Shade = Shade.Light, Main = new Entry { Id = 4, Label = "new" } };
            var parent = NewRoot();
            new Syromex.Library.XmlSerializer().SerializeChild(parent, typeof(Sample), changed, reference);

            var written = parent["Sample"];
            Assert.Null(written["Name"]);
            Assert.Null(written["Shade"]);
            Assert.Equal("2", written["Count"].InnerText);
            Assert.Equal("4", written["Main"]["Id"].InnerText);
            Assert.Equal("new", written["Main"]["Label"].InnerText);
        }

        [Fact]
        public void ResolvesXmlEnumNames()
        {
            var serializer = new Syromex.Library.XmlSerializer();
            Assert.Equal("light-shade", serializer.Serialize(typeof(Shade), Shade.Light));
            Assert.Equal(Shade.Dark, serializer.Deserialize(typeof(Shade), "DARK-SHADE"));
            Assert.Equal("other", serializer.Deserialize(typeof(Shade), "other"));
        }
    }

    public class StringUtilsTests
    {
        [Fact]
        public void HelpersCallersUse()
        {
            Assert.Equal("ABC", StringUtils.ToUpper("abc"));
            Assert.Null(StringUtils.ToLower(null));
            Assert.True(StringUtils.IsBlank("  \t"));
            Assert.False(StringUtils.IsBlank(" x "));
            Assert.Equal("1, b, 3", StringUtils.Join(", ", 1, "b", 3));
            Assert.Equal(string.Empty, StringUtils.Join(", ", null, "b"));
            Assert.Equal("x-y", StringUtils.Join("-", new List<string> { "x", "y" }));
            Assert.Equal("values", Assert.Throws<ArgumentNullException>(() => StringUtils.Join(",", (object[])null)).ParamName);
            Assert.Equal("a&lt;b&gt; &amp; c", StringUtils.XmlEscape("a<b> & c"));
            Assert.Equal("a<b> & c", StringUtils.XmlUnescape("a&lt;b&gt; &amp; c"));
            Assert.Equal("one" + Environment.NewLine + "two", StringUtils.ExpandNewLines("one\\ntwo"));
            Assert.Equal(new byte[] { 0xC3, 0xA9 }, StringUtils.ToBytes("é"));
            Assert.True(StringUtils.ContainsHangul("한국"));
            Assert.False(StringUtils.ContainsIdeographs("latin"));
            Assert.True(StringUtils.ArraysEqual(new[] { "a" }, new[] { "a" }));
            Assert.True(StringUtils.Contains('b', new[] { 'a', 'b' }));
        }

        [Fact]
        public void ReadsUtf8Pointers()
        {
            var bytes = new byte[] { 0x68, 0xC3, 0xA9, 0x21, 0 };
            var pointer = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, pointer, bytes.Length);
            Assert.Equal("hé!", StringUtils.FromUtf8Pointer(pointer));
            Marshal.FreeHGlobal(pointer);
            Assert.Null(StringUtils.FromUtf8Pointer(IntPtr.Zero));
        }
    }

    public class SettingsFileTests
    {
        private static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void XmlSettingsNodeLoadsChangesSavesAndLoadsAgain()
        {
            var path = Path.Combine(TempFolder(), "settings.xml");
            File.WriteAllText(path, "<settings mode='fast'><!-- kept --><Count>4</Count><Name>old</Name></settings>");

            var node = XmlSettingsNode.Load(path);
            Assert.Equal("settings", node.Name);
            Assert.Equal(new[] { "Count", "Name" }, node.Children.Select(c => ((XmlSettingsNode)c).Name));
            Assert.Equal(4, node.GetValue("count", 0));
            Assert.Equal(9, node.GetValue("missing", 9));
            Assert.Equal(3, node.GetValue("Name", 3));
            Assert.Equal("old", node.GetValue("Name", "x"));
            Assert.True(node.HasAttribute("mode"));
            Assert.Equal("fast", node.GetAttribute("mode"));

            node.SetValue("Count", 5);
            node.SetValue("Name", "new");
            node.SetValue("Flag", (object)true);
            node.SetAttribute("mode", "slow");
            node.RemoveAttribute("none");
            var child = (XmlSettingsNode)node.GetOrCreateChild("Child");
            child.SetValue("Leaf", "value");
            var text = (XmlSettingsNode)node.GetOrCreateChild("Text");
            text.SetValue(string.Empty, "plain");
            Assert.Equal("plain", text.GetValue(string.Empty, "x"));
            node.RemoveChild("Text");
            node.RemoveChild("Flag");
            node.Save(path);

            var again = XmlSettingsNode.Load(path);
            Assert.Equal(5, again.GetValue("Count", 0));
            Assert.Equal("new", again.GetValue("Name", "x"));
            Assert.Equal("slow", again.GetAttribute("mode"));
            Assert.False(again.HasChild("Flag"));
            Assert.True(again.HasChild("Child"));
            Assert.Equal("value", ((XmlSettingsNode)again.GetChild("Child")).GetValue("Leaf", ""));
            Assert.Null(again.GetChild("Nothing"));
            Assert.Equal(new[] { "Count", "Name", "Child" }, again.GetChildNames());
        }

        [Fact]
        public void IniFileWritesANewIniFileAndReadsItBack()
        {
            var path = Path.Combine(TempFolder(), "app.ini");
            using (var ini = new IniFile(path))
            {
                ini.SetValue("Main", "Name", "demo");
                ini.SetValue("Main", "Count", "12");
                ini.SetValue("Main", "Bad", "not-a-number");
                ini.SetValue("Other", "On", "1");
            }
            Assert.True(File.Exists(path));
            Assert.Contains("[Main]", File.ReadAllText(path));

            using (var ini = new IniFile(path, false))
            {
                Assert.Equal("demo", ini.GetString("Main", "Name", "x"));
                Assert.Equal("x", ini.GetString("Main", "Missing", "x"));
                Assert.Equal(12, ini.GetInt32("Main", "Count", -1));
                Assert.Equal(-1, ini.GetInt32("Main", "Bad", -1));
                Assert.Equal(7UL, ini.GetUInt64("Main", "Bad", 7UL));
                Assert.Equal(1.5f, ini.GetSingle("Main", "Bad", 1.5f));
                Assert.True(ini.GetBoolean("Main", "Bad", true));
                Assert.True(ini.GetBoolean("Other", "On", false));
                Assert.Equal(new DateTime(2001, 1, 1), ini.GetDateTime("Main", "Bad", new DateTime(2001, 1, 1)));
                Assert.Equal(new[] { "Name", "Count", "Bad" }, ini.GetKeys("Main"));
            }
        }

        [Fact]
        public void IniFileReadsRepeatedKeysAndSectionsThroughARelativePath()
        {
            var name = Guid.NewGuid().ToString("N") + ".ini";
            File.WriteAllText(name, "[Main]\nName=a\nName=b\nCopy=b\n[Other]\nOn=1\n[Main]\nSize=1\n");
            try
            {
                using (var ini = new IniFile(name))
                {
                    Assert.Equal("b", ini.GetString("Main", "Name", "x"));
                    Assert.Equal("1", ini.GetString("Main", "Size", "x"));
                    Assert.Equal("Copy", ini.GetReversedSection("Main")["b"]);
                }
            }
            finally
            {
                File.Delete(name);
            }
        }
    }

    public class OperatingSystemTests
    {
        [Fact]
        public void OperatingSystemInfoReportsThisSystem()
        {
            Assert.False(OperatingSystemInfo.IsWindowsOS);
            Assert.False(OperatingSystemInfo.IsMacOSX);
            Assert.True(OperatingSystemInfo.IsNixOS);
            Assert.Equal(FriendlyOSVersion.Linux, OperatingSystemInfo.SysVersion);
            Assert.Equal(OSArchitecture.Arch64Bit, OperatingSystemInfo.ProcessArch);
            Assert.True(OperatingSystemInfo.Is64BitProcess());
            Assert.Equal(RuntimeInformation.OSArchitecture == Architecture.X64 ? 1 : 0, OperatingSystemInfo.GetProcessArchitecture());
        }

        [Fact]
        public void PathUtilsAndPathHelperCombineCompareAndCleanPaths()
        {
            Assert.True(PathUtils.Equals("/data/files/", "/DATA/files"));
            Assert.False(PathUtils.Equals("/data/a", "/data/b"));
            Assert.Equal("/a/b/c", PathUtils.Combine("/a", "b", "c"));
            Assert.Equal("b/c", PathUtils.RemoveParent("/a", "/a/b/c"));
            Assert.Equal("/x", PathUtils.RemoveParent("/a", "/x"));
            Assert.Equal("/ab/c", PathUtils.RemoveParent("/a", "/ab/c"));
            Assert.Equal("/ab", PathUtils.RemoveParent("/a", "/ab"));
            Assert.Equal("b", PathUtils.RemoveParent("/a/", "/a/b"));
            Assert.True(PathUtils.HasInvalidChars("a/b"));
            Assert.Equal("a_b", PathUtils.CorrectName("a/b", '_'));
            Assert.True(PathUtils.IsAllowedExtension(new[] { "txt", "log" }, ".LOG"));
            Assert.True(PathUtils.IsAllowedExtension(new[] { "*" }, "bin"));
            Assert.False(PathUtils.IsAllowedExtension(new[] { "txt" }, "bin"));
            var created = PathUtils.CreateFile("pre", "dat", Path.GetTempPath());
            Assert.True(File.Exists(created));
            Assert.EndsWith(".dat", created);
            File.Delete(created);

            Assert.Equal("c.txt", PathHelper.GetFileName("a\\b/c.txt"));
            Assert.Equal("c", PathHelper.GetFileNameWithoutExtension("/b/c.txt"));
            Assert.Equal("/a/b", PathHelper.GetDirectoryName("/a/b/c.txt"));
            Assert.Equal("a/b/c", PathHelper.Combine("a\\", "b", "c"));
            Assert.Equal("/a/b", PathHelper.Combine("/a/", "/b"));
            Assert.Equal("txt", PathHelper.GetExtensionName("/a/b.txt"));
            Assert.Equal("/a/b.log", PathHelper.ChangeExtension("/a/b.txt", "log"));
            Assert.Equal("b.txt.gz", PathHelper.AppendExtension("b.txt", "gz"));
            Assert.False(PathHelper.HasExtension("/a.b/c"));
            Assert.True(PathHelper.IsPathRooted("/a"));
            Assert.Equal("a_b/c", PathHelper.MakeValidFileName("a\0b\\c", '_'));
        }
    }

    public class ProcessAndNetworkTests
    {
        [Fact]
        public void RunHelperRunsACommandAndReturnsItsOutput()
        {
            Assert.Equal("one\ntwo quo  ted\n", RunHelper.RunCmd("echo one; echo two \"quo  ted\" &&"));
            var large = System.Threading.Tasks.Task.Run(() => RunHelper.RunCmd("seq 1 30000"));
            Assert.True(large.Wait(10000));
            Assert.EndsWith("\n29999\n30000\n", large.Result);
            var noisy = System.Threading.Tasks.Task.Run(() => RunHelper.RunCmd("seq 1 30000 >&2; echo done"));
            Assert.True(noisy.Wait(10000));
            Assert.StartsWith("done\n1\n", noisy.Result);
            var tool = System.Threading.Tasks.Task.Run(() => RunHelper.RunOtherProcessTool("/bin/sh", "-c \"seq 1 30000 >&2; echo done\""));
            Assert.True(tool.Wait(10000));
            Assert.Equal("done\n", tool.Result);
            Assert.Equal("hello\n", RunHelper.RunOtherProcessTool("/bin/echo", "hello"));
            Assert.Equal(string.Empty, RunHelper.RunOtherProcessTool("/no/such/tool", ""));
        }

        [Fact]
        public void SocketPortHelperFindsAPortThatCanBeBound()
        {
            var port = SocketPortHelper.GetFirstAvailablePort(41000);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            try
            {
                Assert.InRange(port, 41000, 65535);
                Assert.NotEqual(port, SocketPortHelper.GetFirstAvailablePort(port));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ServicePointManagerHelperEnablesTls()
        {
            var before = ServicePointManager.SecurityProtocol;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
            ServicePointManagerHelper.DefaultSetProtocolType();
            var now = ServicePointManager.SecurityProtocol;
            ServicePointManager.SecurityProtocol = before;
            Assert.True((now & SecurityProtocolType.Tls11) != 0);
            Assert.True((now & SecurityProtocolType.Tls12) != 0);
            Assert.True((now & SecurityProtocolType.Ssl3) == 0);
        }

        [Fact]
        public void ProcessWaitHandleWaitsForTheEventItWraps()
        {
            var set = new ManualResetEvent(false);
            var handle = new ProcessWaitHandle(set.SafeWaitHandle.DangerousGetHandle());
            Assert.False(handle.Wait(50));
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(100); set.Set(); });
            Assert.True(handle.Wait(5000));
            Assert.True(handle.Wait());
            Assert.Throws<InvalidOperationException>(() => handle.ExitCode);
        }
    }

    public class RegistryNodeTests
    {
        [Fact]
        public void CreatesReadsEnumeratesAndDeletesSubNodes()
        {
            var name = "SyromexTests" + Guid.NewGuid().ToString("N");
            using (var software = new RegistryNode(Registry.CurrentUser.CreateSubKey("Software")))
            {
                var root = (RegistryNode)software.CreateSubNode(name);
                root.SetValue("Text", "hello");
                root.SetValue("Number", 42);
                root.CreateSubNode("first").Dispose();
                root.CreateSubNode("second").Dispose();

                Assert.Equal("hello", root.GetValue("Text"));
                Assert.Equal(42, root.GetIntValue("Number", 0));
                Assert.Equal(5, root.GetIntValue("Missing", 5));
                Assert.True(root.HasValue("Text"));
                Assert.False(root.ContainsValue("Missing"));
                Assert.EndsWith(name, root.FullName, StringComparison.OrdinalIgnoreCase);

                var names = new List<string>();
                foreach (RegistryNode child in root) names.Add(child.FullName.Substring(child.FullName.LastIndexOf('\\') + 1));
                names.Sort();
                Assert.Equal(new[] { "first", "second" }, names);
                Assert.Null(root.GetSubNode("third"));

                root.RemoveValue("Text");
                Assert.False(root.HasValue("Text"));
                root.Close();
                software.DeleteSubKeyTree(name);
                Assert.Null(software.GetSubNode(name));
            }
        }
    }

    public class NativeStructTests
    {
        [Fact]
        public void ReadsStructsLaidOutInMemory()
        {
            var text = Marshal.AllocHGlobal(8);
            Marshal.Copy(new byte[] { 0x63, 0x61, 0x66, 0xC3, 0xA9, 0 }, 0, text, 6);
            Assert.Equal("café", (string)new CUTF8String(text));
            Assert.True(new CUTF8String(IntPtr.Zero).IsNullOrEmpty());
            Marshal.FreeHGlobal(text);

            Assert.True(new ByteBool((byte)2));
            Assert.False(new ByteBool(false));

            var date = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
            Assert.Equal(1589711400L, ((EpochDateTime)date).Value);
            Assert.Equal(date, (DateTime)new EpochDateTime(1589711400L));
            Assert.Equal(date, ((DateTime)new Epoch2001DateTime(611404200L)).ToUniversalTime());
            Assert.Equal(date, ((DateTime)(Epoch2001DateTime)date).ToUniversalTime());

            var block = Marshal.AllocHGlobal(IntPtr.Size * 6 + 3 * sizeof(int));
            var items = block + IntPtr.Size * 6;
            Marshal.Copy(new[] { 10, 20, 30 }, 0, items, 3);
            Marshal.WriteIntPtr(block, IntPtr.Size * 3, items);
            Marshal.WriteIntPtr(block, IntPtr.Size * 4, items + 3 * sizeof(int));
            Marshal.WriteIntPtr(block, IntPtr.Size * 5, items + 3 * sizeof(int));
            var vector = (IntVector)Marshal.PtrToStructure(block, typeof(IntVector));
            Assert.Equal(3, vector.Count);
            Assert.Equal(new[] { 10, 20, 30 }, new List<int>(vector));
            Assert.Equal(10, vector.First);
            Assert.Equal(30, vector.Last);
            Assert.Equal(20, vector[1]);
            Assert.Equal(2, vector.IndexOf(30));
            Assert.Contains(20, vector);
            Marshal.FreeHGlobal(block);
        }
    }
}
