using System;
using System.IO;
using Syromex.Library;
using ZALRELIN.Common;

namespace Example
{
    /// <summary>
    /// Runs a few of the library's jobs on input it makes and prints what came back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var stream = new MemoryStream();
            var writer = new EndianBinaryWriter(stream);
            writer.Write(0x01020304);
            writer.Flush();
            Console.WriteLine("little-endian bytes: " + BitConverter.ToString(stream.ToArray()));
            Console.WriteLine("big-endian 0x01020304: " + BitConverter.ToString(BigEndianBitConverter.GetBytes(0x01020304)));

            var date = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
            Console.WriteLine("unix seconds: " + DateTimeConverter.ToUnixTime(date));
            Console.WriteLine("apple seconds: " + DateTimeConverter.ToAppleSeconds(date));

            var estimate = new CountDownTimeEstimatingItem(TimeSpan.FromMinutes(2));
            estimate.Start(DateTime.Now.AddSeconds(-30));
            Console.WriteLine("remaining: " + estimate.RemainingTime.ToString(@"m\:ss") + ", done " + Math.Round(estimate.Percent) + "%");
        }
    }
}
