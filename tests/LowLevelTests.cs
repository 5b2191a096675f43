using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Syromex.Library;
using Xunit;
using ZALRELIN.Common;

namespace Syromex.Library.Tests
{
    public class ByteOrderTests
    {
        [Fact]
        public void ConvertsToAndFromBothEndiannesses()
        {
            Assert.Equal(0x04030201, ByteOrder.ToBigEndianInt32(0x01020304));
            Assert.Equal(0x01020304, ByteOrder.FromBigEndianInt32(ByteOrder.ToBigEndianInt32(0x01020304)));
            Assert.Equal(0x0102, ByteOrder.ToLittleEndianUInt16(0x0102));
            Assert.Equal(1.5, ByteOrder.SwapDouble(ByteOrder.SwapDouble(1.5)));
            Assert.Equal(3, ByteOrder.PopCountInt32(7));
        }

        [Fact]
        public void BigEndianWriterAndReaderRoundTripWithBigEndianBytes()
        {
            var stream = new MemoryStream();
            var writer = new BigEndianBinaryWriter(stream);
            writer.Write(0x01020304u);
            writer.Write((short)-2);
            writer.Write(2.5);
            writer.Flush();
            var bytes = stream.ToArray();
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF, 0xFE }, new ArraySegment<byte>(bytes, 0, 6));

            stream.Position = 0;
            var reader = new BigEndianBinaryReader(stream);
            Assert.Equal(0x01020304u, reader.ReadUInt32());
            Assert.Equal((short)-2, reader.ReadInt16());
            Assert.Equal(2.5, reader.ReadDouble());
        }

        [Fact]
        public void LittleEndianWriterAndReaderRoundTripWithLittleEndianBytes()
        {
            var stream = new MemoryStream();
            var writer = new EndianBinaryWriter(stream);
            writer.Write(0x01020304);
            writer.Write(-7L);
            writer.Write(0.25f);
            writer.Flush();
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, new ArraySegment<byte>(stream.ToArray(), 0, 4));

            stream.Position = 0;
            var reader = new EndianBinaryReader(stream);
            Assert.Equal(0x01020304, reader.ReadInt32());
            Assert.Equal(-7L, reader.ReadInt64());
            Assert.Equal(0.25f, reader.ReadSingle());
        }

        [Fact]
        public void BitConvertersReadSizedValuesInTheirOrder()
        {
            var big = new byte[] { 0x01, 0x02, 0x03, 0x04 };
            Assert.Equal(0x01020304, BigEndianBitConverter.ToInt32(big, 0));
            Assert.Equal(0x010203u, BigEndianBitConverter.ToUInt32(big, 0, 3));
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, BigEndianBitConverter.GetBytes(0x010203u, 3));
            Assert.Equal(big, BigEndianBitConverter.GetBytes(0x01020304));

            var little = new byte[] { 0x03, 0x02, 0x01, 0x00 };
            Assert.Equal(0x010203, LittleEndianBitConverter.ToInt32(little, 0, 3));
            Assert.Equal(0x010203u, LittleEndianBitConverter.ToUInt32(little, 0, 3));
            Assert.Equal(0x0102, LittleEndianBitConverter.ToInt32(little, 1, 2));
            Assert.Throws<InvalidOperationException>(() => LittleEndianBitConverter.ToInt32(little, 0, 5));
        }
    }

    public class DateTimeConverterTests
    {
        [Fact]
        public void ConvertsEpochsBothWays()
        {
            var date = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
            Assert.Equal(1589711400L, DateTimeConverter.ToUnixTime(date));
            Assert.Equal(date, DateTimeConverter.FromUnixTime(1589711400L));
            Assert.Equal(date, DateTimeConverter.FromUnixSeconds(DateTimeConverter.ToUnixSeconds(date)).ToUniversalTime());
            Assert.Equal(date, DateTimeConverter.FromUnixMilliseconds(DateTimeConverter.ToUnixMilliseconds(date)).ToUniversalTime());
            Assert.Equal(date, DateTimeConverter.FromMacSeconds(DateTimeConverter.ToMacSeconds(date)).ToUniversalTime());
            Assert.Equal(date, DateTimeConverter.FromAppleSeconds(DateTimeConverter.ToAppleSeconds(date)).ToUniversalTime());
            Assert.Equal(611404200.0, DateTimeConverter.ToAppleSeconds(date));
            Assert.Equal(date, DateTimeConverter.FromTimestamp(1589711400).ToUniversalTime());
            Assert.Equal(date, DateTimeConverter.FromTimestamp(611404200).ToUniversalTime());
            Assert.Equal("2020-05-17T10:30:00Z", DateTimeConverter.ToSortableString(date));
        }

        [Fact]
        public void ParsesNumbersFormatsAndFallsBackToTheDefault()
        {
            var expected = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
            var fallback = new DateTime(1999, 1, 1);
            Assert.Equal(expected, DateTimeConverter.Parse("1589711400", fallback).ToUniversalTime());
            Assert.Equal(expected, DateTimeConverter.Parse("2020-05-17T10:30:00Z", fallback).ToUniversalTime());
            Assert.Equal(expected, DateTimeConverter.Parse("2020-05-17T10:30:00", fallback).ToUniversalTime());
            Assert.Equal(fallback, DateTimeConverter.Parse("not a date", fallback));
            Assert.Equal(fallback, DateTimeConverter.Parse(null, fallback));

            Assert.True(DateTimeConverter.TryParse("1589711400", System.Globalization.DateTimeStyles.AssumeUniversal, out var parsed));
            Assert.Equal(expected, parsed.ToUniversalTime());
            Assert.False(DateTimeConverter.TryParse("31/31/31x", System.Globalization.DateTimeStyles.AssumeUniversal, out _));
            Assert.False(DateTimeConverter.TryParse("1589711400000", System.Globalization.DateTimeStyles.AssumeUniversal, out _));
            Assert.Equal(fallback, DateTimeConverter.Parse("1589711400000", fallback));
        }

        [Fact]
        public void HandlesFileTimesAndInvalidValues()
        {
            var date = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
            var fileTime = DateTimeConverter.ToFileTime(date);
            long value = ((long)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime;
            Assert.Equal(date.ToFileTimeUtc(), value);
            Assert.Equal(0, DateTimeConverter.ToFileTime(DateTime.MinValue).dwLowDateTime);
            Assert.True(DateTimeConverter.IsValidFileTime(date));
            Assert.False(DateTimeConverter.IsValidFileTime(new DateTime(1500, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
            Assert.False(DateTimeConverter.IsValidFileTime(DateTime.MinValue));

            Assert.Equal(DateTime.MinValue, DateTimeConverter.FromUnixSeconds(0));
            Assert.Equal(DateTime.MinValue, DateTimeConverter.FromMacSeconds(double.MaxValue));
            Assert.Equal(0, DateTimeConverter.ToUnixSeconds(DateTime.MinValue));
        }
    }

    public class CommandLineTests
    {
        [Fact]
        public void FindsSwitchesAndTheirValues()
        {
            var args = new[] { "prog", "-out", "result.txt", "/Level9", "-quiet" };
            Assert.True(CommandLine.HasParameter(args, 1, "out", out var output));
            Assert.Equal("result.txt", output);
            Assert.True(CommandLine.HasParameter(args, 1, "level", out var level));
            Assert.Equal("9", level);
            Assert.False(CommandLine.HasParameter(args, 1, "LEVEL", new[] { '-', '/' }, false, out _));
            Assert.True(CommandLine.HasParameter(args, 1, "quiet", out var quiet));
            Assert.Equal(string.Empty, quiet);
            Assert.False(CommandLine.HasParameter(args, 1, "missing", out _));
            Assert.True(CommandLine.HasParameter(new[] { "prog", "-verbose", "-out", "result.txt" }, 1, "verbose", out var verbose));
            Assert.Equal(string.Empty, verbose);
        }
    }

    public class EnvironmentPathTests
    {
        [Fact]
        public void PrependsDirectoriesToTheLibraryPath()
        {
            var before = Environment.GetEnvironmentVariable("LD_LIBRARY_PATH");
            try
            {
                EnvironmentPath.Prepend("/opt/one", "/opt/two");
                var now = Environment.GetEnvironmentVariable("LD_LIBRARY_PATH");
                Assert.StartsWith("/opt/one:/opt/two", now);
                if (!string.IsNullOrEmpty(before)) Assert.EndsWith(":" + before, now);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LD_LIBRARY_PATH", before);
            }
        }
    }

    public class ServiceContainerTests
    {
        public interface IGreeter { string Greet(); }

        private sealed class Greeter : IGreeter { public string Greet() => "hello"; }

        [Fact]
        public void ServiceAddedToAParentIsFoundFromAChild()
        {
            var parent = new LocalServiceContainer();
            var child = new LocalServiceContainer(parent);
            var greeter = new Greeter();
            ServiceContainerHelper.AddService<IGreeter>(parent, greeter);

            Assert.Same(greeter, ServiceProviderHelper.GetService<IGreeter>(child));
            Assert.Same(child, child.GetService(typeof(IServiceContainer)));

            child.AddService(typeof(string), (c, t) => "made", true);
            Assert.Equal("made", parent.GetService(typeof(string)));

            ServiceContainerHelper.RemoveService<IGreeter>(parent);
            Assert.Null(ServiceProviderHelper.GetService<IGreeter>(child));
        }

        [Fact]
        public void RejectsDuplicatesAndWrongInstances()
        {
            var container = new LocalServiceContainer();
            container.AddService(typeof(IGreeter), new Greeter());
            var duplicate = Assert.Throws<ArgumentException>(() => container.AddService(typeof(IGreeter), new Greeter()));
            Assert.Contains("already exists", duplicate.Message);
            var wrong = Assert.Throws<ArgumentException>(() => container.AddService(typeof(IDisposable), "text"));
            Assert.Contains(typeof(IDisposable).FullName, wrong.Message);
        }
    }

    public class SafeHandleHelperTests
    {
        [Fact]
        public void ChecksGetsAndClosesHandles()
        {
            var path = Path.GetTempFileName();
            var stream = new FileStream(path, FileMode.Open);
            var handle = stream.SafeFileHandle;
            Assert.True(SafeHandleHelper.IsValid(handle));
            Assert.Equal((long)handle.DangerousGetHandle(), (long)SafeHandleHelper.GetHandle(handle, (IntPtr)(-5)));
            SafeHandleHelper.SafeClose(handle);
            Assert.True(handle.IsClosed);
            Assert.False(SafeHandleHelper.IsValid(handle));
            Assert.False(SafeHandleHelper.IsValid(null));
            Assert.Equal(-5L, (long)SafeHandleHelper.GetHandle(null, (IntPtr)(-5)));
            File.Delete(path);
        }
    }

    public class FileHelperTests
    {
        private static string NewFile(string text)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void RestorableFileBacksUpAndRestores()
        {
            var path = NewFile("original");
            using (var file = new RestorableFile(path))
            {
                Assert.Equal(path + ".tmp", file.Backup);
                Assert.True(file.CreateBackup());
                File.WriteAllText(path, "changed");
                Assert.True(file.RestoreBackup());
                Assert.Equal("original", File.ReadAllText(path));
            }
            File.Delete(path);
        }

        [Fact]
        public void RestorableFileDiscardsItsBackup()
        {
            var path = NewFile("original");
            var file = new RestorableFile(path);
            Assert.True(file.CreateBackup());
            File.WriteAllText(path, "changed");
            Assert.True(file.DeleteBackup());
            Assert.False(File.Exists(file.Backup));
            Assert.False(file.RestoreBackup());
            Assert.Equal("changed", File.ReadAllText(path));
            Assert.False(new RestorableFile(path + ".none").CreateBackup());
            File.Delete(path);
        }

        [Fact]
        public void FileSystemHelperDeletesFilesAndFolders()
        {
            var path = NewFile("x");
            Assert.True(FileSystemHelper.DeleteFile(path));
            Assert.False(File.Exists(path));
            Assert.False(FileSystemHelper.DeleteFile(path));
            Assert.False(FileSystemHelper.DeleteFile(null));

            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "a.txt"), "a");
            Assert.True(FileSystemHelper.DeleteDirectory(folder, true, 3));
            Assert.False(Directory.Exists(folder));
            Assert.False(FileSystemHelper.DeleteDirectory(folder, true, 3));
        }
    }

    public class TracerTests
    {
        private sealed class Collector : TraceListener
        {
            public readonly System.Text.StringBuilder Text = new System.Text.StringBuilder();
            public override void Write(string message) { lock (Text) Text.Append(message); }
            public override void WriteLine(string message) { lock (Text) Text.AppendLine(message); }
        }

        [Fact]
        public void TracerWritesOnlyAtEnabledLevels()
        {
            var collector = new Collector();
            var level = Tracer.TraceLevel;
            Trace.Listeners.Add(collector);
            try
            {
                Tracer.TraceLevel = LogLevel.Error | LogLevel.Warn;
                Tracer.TraceMessage("tracer-warn-message", LogLevel.Warn);
                Tracer.TraceMessage("tracer-debug-message", LogLevel.Debug);
                Tracer.TraceError("tracer-error-message", new InvalidOperationException("outer", new Exception("inner-cause")));
                Assert.True(Tracer.IsTraceLevel(LogLevel.Warn));
                Assert.False(Tracer.IsTraceLevel(LogLevel.Info));
            }
            finally
            {
                Tracer.TraceLevel = level;
                Trace.Listeners.Remove(collector);
            }
            var text = collector.Text.ToString();
            Assert.Contains("tracer-warn-message", text);
            Assert.DoesNotContain("tracer-debug-message", text);
            Assert.Contains("tracer-error-message", text);
            Assert.Contains("inner-cause", text);
            Assert.Contains("Inner exception:", text);
        }

        [Fact]
        public void FileTracerWritesOnlyAtItsLevel()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "app.log"), "an older log");
            var tracer = new FileTracer(LogLevel.Error | LogLevel.Info, Path.Combine(folder, "app.log"));
            Assert.Matches(@"/app_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d-\d{3}\.log$", tracer.FileName);
            tracer.TraceMessage(LogLevel.Info, "started {0}", 42);
            tracer.TraceMessage(LogLevel.Debug, "hidden detail");
            tracer.TraceException(new IOException("disk gone"), "saving");
            var lines = File.ReadAllLines(tracer.FileName);
            Assert.Equal(2, lines.Length);
            Assert.Contains("[Info] started 42", lines[0]);
            Assert.Contains("saving - System.IO.IOException: disk gone", lines[1]);

            Assert.Equal(LogLevel.None, new FileTracer(LogLevel.Error, null).TraceLevel);
            Directory.Delete(folder, true);
        }
    }

    public class VersionAndTimeTests
    {
        [Fact]
        public void VersionHelperFillsMissingParts()
        {
            Assert.Equal(new Version(1, 2, 0, 0), VersionHelper.NormalizeVersionNumber(new Version(1, 2)));
            Assert.Equal("3.4.0", VersionHelper.ToString(new Version(3, 4), 3));
            var full = new Version(1, 2, 3, 4);
            Assert.Same(full, VersionHelper.NormalizeVersionNumber(full));
        }

        [Fact]
        public void CountDownReportsRemainingTimeAndPercent()
        {
            var item = new CountDownTimeEstimatingItem(TimeSpan.FromSeconds(100));
            Assert.Equal(TimeSpan.FromSeconds(100), item.RemainingTime);
            Assert.Equal(0.0, item.Percent);
            item.Start(DateTime.Now.AddSeconds(-25));
            Assert.InRange(item.RemainingTime.TotalSeconds, 73, 75.1);
            Assert.InRange(item.Percent, 24.9, 27);
            Assert.InRange(item.ElapsedTime.TotalSeconds, 24.9, 27);
            item.Stop();
            Assert.Equal(TimeSpan.Zero, item.RemainingTime);
            Assert.Equal(100.0, item.Percent);

            var bySpeed = new CountDownTimeEstimatingItem(1000, 100, TimeSpan.FromSeconds(2));
            Assert.Equal(TimeSpan.FromSeconds(12), bySpeed.RemainingTime);
        }
    }
}
