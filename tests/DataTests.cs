using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Syromex.Library;
using Syromex.DataCollect;
using Xunit;
using ZALRELIN.Common;

namespace Syromex.Library.Tests
{
    public class Person
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int Age;
    }

    [SQLiteFunction(Name = "shout", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class ShoutFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            return Convert.ToString(args[0]).ToUpperInvariant() + "!";
        }
    }

    public class SqliteTests
    {
        private static string NewDatabase()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sdb");
            Assert.True(SQLiteDatabase.CreateDB(path));
            using (var db = new SQLiteDatabase(path))
            {
                db.ExecNonQuery("CREATE TABLE people (Id INTEGER PRIMARY KEY, Name TEXT, Age INTEGER);");
                db.ExecNonQuery("INSERT INTO people (Name, Age) VALUES (@n, @a);", new SQLiteParameter("@n", "Ann"), new SQLiteParameter("@a", 31));
                db.ExecNonQuery("INSERT INTO people (Name, Age) VALUES (@n, @a);", new SQLiteParameter("@n", "Bob"), new SQLiteParameter("@a", 42));
            }
            return path;
        }

        [Fact]
        public void QueriesScalarsListsAndMappedObjects()
        {
            using (var db = new SQLiteDatabase(NewDatabase()))
            {
                Assert.True(db.DbExists);
                Assert.Equal(2, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));
                Assert.Equal(42L, db.ExecScalarInt64("SELECT MAX(Age) FROM people;"));
                Assert.Equal("Bob", db.ExecScalarStr("SELECT Name FROM people WHERE Age = @a;", new SQLiteParameter("@a", 42)));
                Assert.Equal("Ann", db.ExecScalarStr("SELECT Name FROM people WHERE Age = @a;", new SQLiteParameter("@a", 31)));
                Assert.Equal("Bob", db.ExecScalarStr("SELECT Name FROM people WHERE Age = ?;", new SQLiteParameter { Value = 42 }));
                Assert.Equal("Ann", db.ExecScalarStr("SELECT Name FROM people WHERE Age = ?;", new SQLiteParameter { Value = 31 }));
                Assert.Equal(string.Empty, db.ExecScalarStr("SELECT Name FROM people WHERE Age = 0;"));
                db.ExecNonQuery("INSERT INTO people (Name, Age) VALUES ('Cy', 5);");
                Assert.Equal(3L, db.GetLastRowId());
                db.ExecNonQuery("DELETE FROM people WHERE Id = 3;");

                var table = db.ReadTable("SELECT Name, Age FROM people ORDER BY Age;");
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("Bob", table.Rows[1]["Name"]);
                Assert.Equal(2, db.Table("SELECT * FROM people;").Rows.Count);

                var people = db.ReadList<Person>("SELECT * FROM people ORDER BY Id;");
                Assert.Equal("Ann", people[0].Name);
                Assert.Equal(42, people[1].Age);
                Assert.Equal(2L, people[1].Id);

                Assert.Equal(new List<int> { 31, 42 }, db.Values<int>("SELECT Age FROM people ORDER BY Age;"));
                Assert.Equal(new List<int> { 31, 42 }, db.ValuesInt("SELECT Age FROM people ORDER BY Age;"));
                Assert.Equal(new List<string> { "Ann", "Bob" }, db.ValuesString("SELECT Name FROM people ORDER BY Name;"));
                Assert.Equal(new List<object> { 31L, null }, db.ValuesObject("SELECT Age FROM people WHERE Id = 1 UNION ALL SELECT NULL;"));

                Assert.True(db.TableExists("people"));
                Assert.False(db.TableExists("nobody"));
                Assert.Equal(2, db.Delete("DELETE FROM people;"));
                Assert.Equal(0, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));
            }
        }

        [Fact]
        public void BatchesRunInOneTransactionAndRollBack()
        {
            using (var db = new SQLiteDatabase(NewDatabase()))
            {
                Assert.Equal(2, db.Exec(new[] { "UPDATE people SET Age = Age + 1;" }));
                Assert.Equal(-1, db.Exec(new[] { "INSERT INTO people (Name) VALUES ('Cy');", "INSERT INTO nowhere VALUES (1);" }));
                Assert.Equal(2, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));

                Assert.True(db.ExecNonQuery(
                    new[] { "INSERT INTO people (Name, Age) VALUES (@n, 1);", "DELETE FROM people WHERE Name = @n2;" },
                    new[] { new[] { new SQLiteParameter("@n", "Dee") }, new[] { new SQLiteParameter("@n2", "Ann") } }));
                Assert.Equal(new List<string> { "Bob", "Dee" }, db.ValuesString("SELECT Name FROM people ORDER BY Name;"));

                Assert.False(db.ExecNonQuery(new[] { "DELETE FROM people;", "SELECT * FROM nowhere;" }));
                Assert.Equal(2, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));
                Assert.Equal(43, db.ExecScalarInt("SELECT Age FROM people WHERE Name = 'Bob';"));

                Assert.ThrowsAny<SQLiteException>(() => db.ExecNonQueryEx(new[] { "DELETE FROM people;", "SELECT * FROM nowhere;" }, null));
                Assert.Equal(2, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));
                using (var transaction = db.ExecNonQueryEx(new[] { "DELETE FROM people WHERE Name = 'Dee';" }, null))
                    transaction.Commit();
                Assert.Equal(1, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));
            }
        }

        [Fact]
        public void WritesChangedRowsAndObjectListsBack()
        {
            using (var db = new SQLiteDatabase(NewDatabase()))
            {
                var table = db.ReadTable("SELECT * FROM people ORDER BY Id;");
                table.Rows[0]["Age"] = 50;
                var row = table.NewRow();
                row["Name"] = "Eve";
                row["Age"] = 20;
                table.Rows.Add(row);
                Assert.Equal(2, db.Update("SELECT * FROM people", table));
                Assert.Equal(50, db.ExecScalarInt("SELECT Age FROM people WHERE Name = 'Ann';"));

                var rows = db.ReadTable("SELECT * FROM people WHERE Name = 'Bob';");
                rows.Rows[0]["Name"] = "Rob";
                Assert.Equal(1, db.Update("SELECT * FROM people", rows.Rows[0]));

                Assert.Equal(2, db.Update<Person>("SELECT * FROM people", new List<Person> { new Person { Id = 10, Name = "Fay", Age = 7 }, new Person { Id = 11, Name = "Gus", Age = 8 } }));
                Assert.Equal(new List<string> { "Ann", "Eve", "Fay", "Gus", "Rob" }, db.ValuesString("SELECT Name FROM people ORDER BY Name;"));
            }
        }

        [Fact]
        public void OpensEncryptedDatabasesAndChangesPasswords()
        {
            var plain = NewDatabase();
            Assert.False(SQLiteDatabase.CheckIsCrypted(plain, out var exists));
            Assert.True(exists);
            Assert.False(SQLiteDatabase.CheckIsCrypted(plain + ".none", out exists));
            Assert.False(exists);
            using (var db = new SQLiteDatabase(plain, "ignored", false))
                Assert.Equal(2, db.ExecScalarInt("SELECT COUNT(*) FROM people;"));

            // An encrypted database made elsewhere (SQLCipher encrypts a new file opened with a password).
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sdb");
            using (var connection = new SQLiteConnection("Data Source=" + path + ";Password=secret"))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE notes (Text TEXT); INSERT INTO notes VALUES ('hidden');", connection).ExecuteNonQuery();
            }
            Assert.True(SQLiteDatabase.CheckIsCrypted(path, out exists));
            Assert.DoesNotContain("hidden", Encoding.ASCII.GetString(File.ReadAllBytes(path)));

            using (var db = new SQLiteDatabase(path, "secret", false))
            {
                Assert.True(db.DbState);
                Assert.Equal("hidden", db.ExecScalarStr("SELECT Text FROM notes;"));
                db.DbConn.ChangePassword("other");
            }
            using (var db = new SQLiteDatabase(path, "other", false))
                Assert.Equal("hidden", db.ExecScalarStr("SELECT Text FROM notes;"));
            using (var db = new SQLiteDatabase(path, "secret", false))
                Assert.ThrowsAny<SQLiteException>(() => db.ExecScalarStr("SELECT Text FROM notes;"));
            using (var db = new SQLiteDatabase(path))
                Assert.ThrowsAny<SQLiteException>(() => db.ExecScalarStr("SELECT Text FROM notes;"));
        }

        [Fact]
        public void RegisteredFunctionIsCalledFromAQuery()
        {
            RFSSQLite.RegisterFunction(typeof(ShoutFunction));
            RFSSQLite.RegisterFunction(typeof(string));
            using (var db = new SQLiteDatabase(NewDatabase()))
                Assert.Equal("ANN!", db.ExecScalarStr("SELECT shout(Name) FROM people WHERE Id = 1;"));
        }

        [Fact]
        public void DataRowReadsAreTypedAndTolerant()
        {
            var table = new DataTable();
            table.Columns.Add("Number", typeof(object));
            table.Columns.Add("Bytes", typeof(object));
            table.Rows.Add("12", new byte[] { 1, 2 });
            table.Rows.Add(DBNull.Value, "text");
            table.Rows.Add("not a number", DBNull.Value);
            var first = table.Rows[0];
            var second = table.Rows[1];
            var third = table.Rows[2];

            Assert.Equal(12, DataRowExtensions.GetInt32(first, "Number"));
            Assert.Equal(12L, DataRowExtensions.GetInt64(first, "Number"));
            Assert.Equal(new byte[] { 1, 2 }, DataRowExtensions.GetBytes(first, "Bytes"));
            Assert.Null(DataRowExtensions.GetBytes(second, "Bytes"));
            Assert.Equal(int.MinValue, DataRowExtensions.GetInt32(second, "Number"));
            Assert.Equal(long.MinValue, DataRowExtensions.GetInt64(second, "Number"));
            Assert.Equal("fallback", DataRowExtensions.GetString(second, "Number", "fallback"));
            Assert.Equal(int.MinValue, DataRowExtensions.GetInt32(third, "Number"));
            Assert.False(DataRowExtensions.GetBoolean(third, "Number"));
            Assert.Equal("not a number", DataRowExtensions.GetString(third, "Number"));
        }

        [Fact]
        public void TableMapperMapsRowsAndObjectsBothWays()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(long));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(long));
            table.Rows.Add(5L, "Ida", 33L);
            var mapper = new TableMapper(typeof(Person), table);
            var person = (Person)mapper.ToObject(table.Rows[0]);
            Assert.Equal("Ida", person.Name);
            Assert.Equal(33, person.Age);

            mapper.ToDataTable(new List<Person> { new Person { Id = 6, Name = "Jo", Age = 4 } });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Jo", table.Rows[1]["Name"]);
            Assert.Equal(4L, table.Rows[1]["Age"]);
        }
    }

    public class ImageTests
    {
        private static Bitmap HalvesBitmap(int width, int height)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.Red, 0, 0, width / 2, height);
                g.FillRectangle(Brushes.Blue, width / 2, 0, width - width / 2, height);
            }
            return bitmap;
        }

        [Fact]
        public void ComputesTheRectangleOfEachSizeMode()
        {
            var client = new Rectangle(0, 0, 100, 50);
            var image = new Size(40, 40);
            Assert.Equal(new Rectangle(0, 0, 40, 40), ImageUtils.ImageRectangleFromSizeMode(StretchSizeMode.Normal, client, image));
            Assert.Equal(new Rectangle(30, 5, 40, 40), ImageUtils.ImageRectangleFromSizeMode(StretchSizeMode.Center, client, image));
            Assert.Equal(new Rectangle(25, 0, 50, 50), ImageUtils.ImageRectangleFromSizeMode(StretchSizeMode.Zoom, client, image));
            Assert.Equal(client, ImageUtils.ImageRectangleFromSizeMode(StretchSizeMode.Stretch, client, image));
            Assert.Equal(new Rectangle(0, -25, 100, 100), ImageUtils.ImageRectangleFromSizeMode(StretchSizeMode.PanScan, client, new Size(200, 200)));
            Assert.Equal(new Rectangle(30, 5, 40, 40), ImageUtils.ImageRectangleFromSizeMode(StretchSizeMode.PanScan, client, image));
        }

        [Fact]
        public void StretchesIntoASizeWithTheExifOrientation()
        {
            using (var source = HalvesBitmap(40, 40))
            {
                var zoomed = source.StretchImage(new Size(20, 10), StretchSizeMode.Zoom, false);
                Assert.Equal(new Size(10, 10), zoomed.Size);
                var padded = source.StretchImage(new Size(20, 10), StretchSizeMode.Zoom, true);
                Assert.Equal(new Size(20, 10), padded.Size);
                Assert.Equal(0, padded.GetPixel(1, 5).A);
                Assert.Equal(Color.Red.ToArgb(), padded.GetPixel(6, 5).ToArgb());
                Assert.Equal(RotateFlipType.RotateNoneFlipNone, source.GetOrientation());

                using (var photo = Image.FromFile(TurnedJpeg(source)))
                {
                    Assert.Equal(RotateFlipType.Rotate90FlipNone, photo.GetOrientation());
                    var turned = photo.StretchImage(new Size(20, 20), StretchSizeMode.Stretch, false);
                    Assert.True(turned.GetPixel(10, 3).R > 200 && turned.GetPixel(10, 3).B < 60);
                    Assert.True(turned.GetPixel(10, 16).B > 200 && turned.GetPixel(10, 16).R < 60);
                }
            }

            // A wide photo turned upright fits a square as a tall picture, padded or not.
            using (var wide = HalvesBitmap(40, 20))
            using (var photo = Image.FromFile(TurnedJpeg(wide)))
            {
                var turned = photo.StretchImage(new Size(20, 20), StretchSizeMode.Zoom, false);
                Assert.Equal(new Size(10, 20), turned.Size);
                Assert.True(turned.GetPixel(5, 2).R > 200 && turned.GetPixel(5, 2).B < 60);
                Assert.True(turned.GetPixel(5, 17).B > 200 && turned.GetPixel(5, 17).R < 60);
                var padded = photo.StretchImage(new Size(20, 20), StretchSizeMode.Zoom, true);
                Assert.Equal(0, padded.GetPixel(2, 10).A);
                Assert.True(padded.GetPixel(10, 2).R > 200 && padded.GetPixel(10, 2).B < 60);
                Assert.True(padded.GetPixel(10, 17).B > 200 && padded.GetPixel(10, 17).R < 60);
            }
        }

        /// <summary>Writes the bitmap as a JPEG whose EXIF orientation says "rotated 90 degrees clockwise" (6).</summary>
        private static string TurnedJpeg(Bitmap source)
        {
            var jpeg = source.GetImageData(ImageFormat.Jpeg);
            byte[] exif = { 0xFF, 0xE1, 0x00, 0x22, 0x45, 0x78, 0x69, 0x66, 0, 0, 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0,
                1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
            int at = 4 + jpeg[4] * 256 + jpeg[5];
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            using (var file = File.Create(path))
            {
                file.Write(jpeg, 0, at);
                file.Write(exif, 0, exif.Length);
                file.Write(jpeg, at, jpeg.Length - at);
            }
            return path;
        }

        [Fact]
        public void ConvertsImagesToBytesAndBack()
        {
            using (var source = HalvesBitmap(8, 6))
            {
                var data = source.GetImageData(ImageFormat.Png);
                using (var back = (Bitmap)ImageUtils.ImageFromData(data))
                {
                    Assert.Equal(new Size(8, 6), back.Size);
                    Assert.Equal(Color.Blue.ToArgb(), back.GetPixel(7, 5).ToArgb());
                }
            }
            Assert.Null(ImageUtils.ImageFromData(new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void CropsAndConvertsPixelFormats()
        {
            using (var source = HalvesBitmap(8, 4))
            {
                Assert.Same(source, source.CropTo(new Rectangle(0, 0, 8, 4)));
                // libgdiplus cannot lock 16bpp bitmaps, so only the 32bpp paths of the RGB555 conversions run here.
                var left = source.ConvertRGB555To32(new Rectangle(0, 0, 4, 4));
                Assert.Equal(new Size(4, 4), left.Size);
                Assert.Equal(Color.Red.ToArgb(), left.GetPixel(3, 3).ToArgb());
                Assert.Throws<ArgumentException>(() => new Bitmap(2, 2, PixelFormat.Format24bppRgb).ConvertRGB32To555());
                Assert.Throws<ArgumentException>(() => new Bitmap(2, 2, PixelFormat.Format24bppRgb).ConvertRGB555To32());

                // Last: libgdiplus writes a locked sub-rectangle back at the origin of the source.
                var right = source.CropTo(new Rectangle(4, 1, 4, 3));
                Assert.Equal(new Size(4, 3), right.Size);
                Assert.Equal(Color.Blue.ToArgb(), right.GetPixel(3, 2).ToArgb());
            }
        }

        [Fact]
        public void MakesAJpegThumbnailOfTheGivenSize()
        {
            using (var source = HalvesBitmap(64, 32))
            {
                var input = new MemoryStream(source.GetImageData(ImageFormat.Png));
                using (var thumb = ImageUtils.AdjustThumbToMemory(input, new Size(16, 16)))
                using (var image = Image.FromStream(thumb))
                {
                    Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                    Assert.Equal(new Size(16, 16), image.Size);
                }

                var inPlace = new MemoryStream();
                inPlace.Write(input.ToArray(), 0, (int)input.Length);
                ImageUtils.AdjustThumb(inPlace, new Size(16, 16));
                using (var image = Image.FromStream(inPlace))
                {
                    Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                    Assert.Equal(new Size(16, 16), image.Size);
                }
            }
        }
    }

    public class SmallDataTests
    {
        [Fact]
        public void GZipsStringsAndBytes()
        {
            var text = new string('a', 500) + "é";
            var packed = StringGZipHelper.CompressString(text, Encoding.UTF8);
            Assert.True(packed.Length < 100);
            Assert.Equal(text, StringGZipHelper.DecompressString(packed, Encoding.UTF8));
            var bytes = Encoding.UTF8.GetBytes(text);
            Assert.Equal(bytes, StringGZipHelper.Decompress(StringGZipHelper.Compress(bytes)));
            Assert.ThrowsAny<Exception>(() => StringGZipHelper.DecompressString("bm90IGd6aXA=", Encoding.UTF8));
        }

        [Fact]
        public void NpsMessagesRoundTrip()
        {
            var message = new NPSReportIpcMessage
            {
                Command = NPSReportIpcProtocol.UpdateContext, Generation = 3, Status = "ok",
                Context = new NPSReportContext { QuestionnaireId = 7, Language = "en", SamplingRate = 0.5, Theme = "dark" }
            };
            var back = NPSReportIpcProtocol.Deserialize(NPSReportIpcProtocol.Serialize(message));
            Assert.Equal("UpdateContext", back.Command);
            Assert.Equal(3, back.Generation);
            Assert.Equal(7, back.Context.QuestionnaireId);
            Assert.Equal(0.5, back.Context.SamplingRate);
            Assert.Null(NPSReportIpcProtocol.Deserialize(""));
            Assert.Null(NPSReportIpcProtocol.Deserialize(new string(' ', 65537)));
        }

        [Fact]
        public void TrackerLeavesItsCallsInTheLogFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var tracker = new WSDataTracker("track-1", 77, "5.2.1.9", "en", folder, "brand-x");
            tracker.Init();
            tracker.DataEvent("click", "open", "menu", 3);
            tracker.DataEvent("view", "home");
            tracker.Stop();
            tracker.DataEvent("late", "ignored");

            var lines = File.ReadAllLines(Path.Combine(folder, "data_api.log"));
            Assert.Equal(5, lines.Length);
            Assert.Equal("data_init\t" + folder + "\tbrand-x", lines[0]);
            Assert.StartsWith("data_base_info\ttrack-1\t77\t5.2.1\t", lines[1]);
            Assert.Contains("\tWindows\t", lines[1]);
            Assert.Equal("data_event\tclick\topen\tmenu\t3", lines[2]);
            Assert.Equal("data_event\tview\thome\t\t0", lines[3]);
            Assert.Equal("data_stop", lines[4]);
        }
    }
}
