/*
 * Checks SettingsManager against a sample class: which members it picks up, how values are
 * formatted per culture, the saved XML layout and round trip, and loading with missing, unknown or
 * invalid entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Ustawienia.Tests
{
    /// <summary>
    /// Mixes members expected to be skipped (static field, NonSerialized field, get-only property)
    /// with the three expected to be kept.
    /// </summary>
    public class Próbka
    {
        public static int Statyczne;
        [NonSerialized]
        public int Pominięte;
        public string Napis;
        public int Liczba;
        public DateTime Data { get; set; }
        public int TylkoDoOdczytu => Liczba;
    }

    public class SettingsManagerTests
    {
        /// <summary>
        /// pl-PL formats 23 June 1972 as "23.06.1972 00:00:00", unlike invariant "06/23/1972
        /// 00:00:00".
        /// </summary>
        private static readonly CultureInfo polska = new CultureInfo("pl-PL");

        /// <summary>
        /// Passing no content leaves the file absent, which the missing-file case relies on.
        /// </summary>
        private static string tempFile(string content = null)
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "ustawienia.xml");
            if (content != null)
                File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void ExtractMembersNamesGivesInstanceFieldsThenWritableProperties()
        {
            // Instance fields come in declaration order, then the writable property.
            Assert.Equal(new[] { "Napis", "Liczba", "Data" }, SettingsManager<Próbka>.ExtractMembersNames());
        }

        [Fact]
        public void ValuesAreFormattedWithTheCultureOrInvariantAndNullObjectThrows()
        {
            var próbka = new Próbka { Napis = "Ala", Liczba = 7, Data = new DateTime(1972, 6, 23) };
            var expected = new Dictionary<string, string> { ["Napis"] = "Ala", ["Liczba"] = "7", ["Data"] = "23.06.1972 00:00:00" };
            Assert.Equal(expected, new SettingsManager<Próbka>(próbka, polska).Values);
            // Without a culture argument, the date uses the invariant format.
            Assert.Equal("06/23/1972 00:00:00", new SettingsManager<Próbka>(próbka).Values["Data"]);
            Assert.Throws<SettingsException>(() => new SettingsManager<Próbka>(null));
        }

        [Fact]
        public void SaveToXmlWritesOrderedSettingsThatLoadBackIntoEqualMembers()
        {
            var path = tempFile();
            var saved = new SettingsManager<Próbka>(new Próbka { Napis = "Ala", Liczba = 1, Data = new DateTime(1972, 6, 23, 14, 5, 9) }, polska);
            saved.SaveToXml(path);
            var root = XDocument.Load(path).Root;
            Assert.Equal("Settings", root.Name.LocalName);
            // Elements come out sorted by name, not in declaration order.
            Assert.Equal(new[] { "Data", "Liczba", "Napis" }, root.Elements("Setting").Select(e => e.Attribute("Name").Value));
            Assert.Equal("1", root.Elements("Setting").Single(e => e.Attribute("Name").Value == "Liczba").Value);
            // The time 14:05:09 checks that the time part survives saving and loading with the
            // same culture.
            Assert.Equal(saved.Values, SettingsManager<Próbka>.LoadFromXml(path, polska).Values);
        }

        [Fact]
        public void LoadFromXmlDefaultsMissingMembersDropsUnknownEntriesAndThrowsOnBadInput()
        {
            var path = tempFile("<Settings><Setting Name=\"Liczba\">5</Setting><Setting Name=\"Nieznane\">x</Setting></Settings>");
            // A missing Napis becomes an empty string and a missing Data becomes DateTime.MinValue
            // in invariant format; the unknown Nieznane entry is absent from the result.
            var expected = new Dictionary<string, string> { ["Napis"] = "", ["Liczba"] = "5", ["Data"] = DateTime.MinValue.ToString(CultureInfo.InvariantCulture) };
            Assert.Equal(expected, SettingsManager<Próbka>.LoadFromXml(path).Values);

            var missing = tempFile();
            // Assert.Throws requires exactly Exception here, not a subclass of it.
            var error = Assert.Throws<Exception>(() => SettingsManager<Próbka>.LoadFromXml(missing));
            Assert.Equal("Plik " + missing + " nie istnieje", error.Message);

            var bad = tempFile("<Settings><Setting Name=\"Liczba\">abc</Setting></Settings>");
            // "abc" cannot be parsed into the int member Liczba, so loading fails with
            // FormatException.
            Assert.Throws<FormatException>(() => SettingsManager<Próbka>.LoadFromXml(bad));
        }
    }
}
