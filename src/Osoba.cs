/*
 * Holds a person's data; only its four public instance fields round-trip through SettingsManager.
 */
using System;

namespace Ustawienia
{
    class Osoba
    {
        private int polePrywatne;
        public int Własność => polePrywatne;
        public string Imię;
        public string Nazwisko;
        public DateTime DataUrodzenia;
        public static string Gatunek = "Reptylianin";
        public int Telefon;
    }
}
