/*
 * Walks a settings round trip for Osoba: it lists the member names SettingsManager handles, fills
 * an Osoba, captures its values as pl-PL formatted strings, saves them to osoba.xml and reloads
 * them into a second manager. Both states are printed so the two listings can be compared.
 */
using System;
using System.Collections.Generic;

namespace Ustawienia
{
    class Program
    {
        /// <summary>
        /// Prints one "name - value" line per entry under a header naming the type.
        /// </summary>
        private static void wyświetlStanObiektu(Type type, Dictionary<string, string> values)
        {
            Console.WriteLine("\nStan obiektu type typu " + type.Name);
            foreach (var para in values)
                Console.WriteLine(para.Key + " - " + para.Value);
        }
        static void Main(string[] args)
        {
            // wyświetlenie składowych typu 
            var składoweNazwy = SettingsManager<Osoba>.ExtractMembersNames();
            Console.WriteLine("Składowe typu " + typeof(Osoba).Name + ":");
            foreach (var nazwa in składoweNazwy)
                Console.WriteLine(nazwa);

            // utworzenie obiektu
            var osoba = new Osoba() { Imię = "Adam", Nazwisko = "Kowalski", DataUrodzenia = new DateTime(1972, 06, 23), Telefon = 123456789 };

            // zarządca ustawień dla obiektu
            var settingsManager = new SettingsManager<Osoba>(osoba, new System.Globalization.CultureInfo("pl-PL"));
            wyświetlStanObiektu(osoba.GetType(), settingsManager.Values);
            // zapisanie ustawień
            settingsManager.SaveToXml("osoba.xml");
            // wczytanie ustawień
            var settingsManager2 = SettingsManager<Osoba>.LoadFromXml("osoba.xml", new System.Globalization.CultureInfo("pl-PL"));
            // Saving and loading with the same culture lets the date text parse back.
            wyświetlStanObiektu(typeof(Osoba), settingsManager2.Values);
        }
    }
}
