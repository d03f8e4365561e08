/*
 * Runs the program's entry point inside a fresh temporary folder with console output captured,
 * then checks the printed member list, the printed object state and the XML file the program
 * leaves behind.
 */
using System;
using System.IO;
using Xunit;

namespace Ustawienia.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void MainListsMembersSavesAndReloadsThePerson()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var previousFolder = Directory.GetCurrentDirectory();
            var previousOut = Console.Out;
            var output = new StringWriter();
            try
            {
                // The working directory and console writer are process-wide, so both are swapped
                // only here and restored in the finally block even when the entry point throws.
                Directory.SetCurrentDirectory(folder);
                Console.SetOut(output);
                typeof(SettingsManager<>).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(previousOut);
                Directory.SetCurrentDirectory(previousFolder);
            }
            // The expected output holds this state block twice in a row, after the member list.
            var state = "\nStan obiektu type typu Osoba\nImię - Adam\nNazwisko - Kowalski\nDataUrodzenia - 23.06.1972 00:00:00\nTelefon - 123456789\n";
            // Windows line endings are normalised so the comparison works on any platform.
            Assert.Equal("Składowe typu Osoba:\nImię\nNazwisko\nDataUrodzenia\nTelefon\n" + state + state, output.ToString().Replace("\r\n", "\n"));
            var file = File.ReadAllText(Path.Combine(folder, "osoba.xml"));
            Assert.Contains("<Setting Name=\"DataUrodzenia\">23.06.1972 00:00:00</Setting>", file);
            Assert.Contains("<Setting Name=\"Telefon\">123456789</Setting>", file);
        }
    }
}
