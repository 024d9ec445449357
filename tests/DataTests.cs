/*
 * Checks Data against the files it writes: each test starts with all saved data removed, and
 * FileOf rebuilds a key's file path as the lowercase hex SHA-256 of its UTF-8 name under
 * Data.SaveDataPath.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        public DataTests() => Data.RemoveAll();

        private static string FileOf(string name) =>
            Path.Combine(Data.SaveDataPath, string.Concat(SHA256.HashData(Encoding.UTF8.GetBytes(name)).Select(b => b.ToString("x2"))));

        [Fact]
        public void SaveThenReadGivesTheValueBackFromTheFileNamedByItsHash()
        {
            Data.Save("sensitivity", 3.5f);

            Assert.Equal(3.5f, Data.Read("sensitivity", 0f));
            // The value is stored as plain text, so 3.5f reads back from the file as "3.5".
            Assert.Equal("3.5", File.ReadAllText(FileOf("sensitivity")));
        }

        [Fact]
        public void ReadGivesTheDefaultWhenNothingIsSaved()
        {
            Assert.Equal(7, Data.Read("missing", 7));
            Assert.False(Data.Has("missing"));
        }

        [Fact]
        public void ReadAndRemoveGivesTheValueOnceThenTheDefault()
        {
            Data.Save("once", "value");
            Assert.True(Data.Has("once"));

            Assert.Equal("value", Data.ReadAndRemove("once", "none"));
            Assert.False(Data.Has("once"));
            Assert.Equal("none", Data.ReadAndRemove("once", "none"));
        }

        [Fact]
        public void RemoveAllKeepsOnlyTheNamedExceptions()
        {
            Data.Save("keep", 1);
            Data.Save("drop", 2);
            // Save never wrote this file, so RemoveAll must clear any file in the folder; Single
            // then shows that only the kept key's file remains.
            File.WriteAllText(Path.Combine(Data.SaveDataPath, "stray"), "x");

            Data.RemoveAll("keep");

            Assert.True(Data.Has("keep"));
            Assert.False(Data.Has("drop"));
            Assert.Single(Directory.GetFiles(Data.SaveDataPath));
        }
    }
}
