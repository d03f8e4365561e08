/*
 * Converts the public writable members of a class to and from a name-to-string map and an XML
 * file. A manager captures an object's public instance fields not marked NonSerialized, plus its
 * writable public properties, as strings formatted with a culture; SaveToXml writes them as
 * Setting elements sorted by name. LoadFromXml reads those elements back, builds a new T through
 * its parameterless constructor and converts each string to the member's type. It then wraps the
 * result in a new manager. The same member filter governs listing, reading and writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.IO;

namespace Ustawienia
{
    /// <summary>
    /// T must be a class with a public parameterless constructor because loading creates it with
    /// new T().
    /// </summary>
    public class SettingsManager<T>
        where T : class, new()
    {
        private const string settingElementName = "Setting";
        private const string nameAttributeName = "Name";
        /// <summary>
        /// Snapshot taken at construction: later changes to the source object do not show here, and
        /// SaveToXml writes whatever this dictionary holds.
        /// </summary>
        public Dictionary<string, string> Values { get; private set; }
        /// <summary>
        /// A null formatProvider falls back to the invariant culture; a null settingsObject makes
        /// extractValues throw SettingsException.
        /// </summary>
        public SettingsManager(T settingsObject, IFormatProvider formatProvider = null)
        {
            if (formatProvider == null)
                formatProvider = System.Globalization.CultureInfo.InvariantCulture;
            Values = extractValues(settingsObject, formatProvider);
        }
        /// <summary>
        /// GetFields already returns only public fields, so this test also drops static ones such
        /// as Osoba.Gatunek and those marked NonSerialized.
        /// </summary>
        private static bool isProper(FieldInfo field)
        {
            return !field.IsNotSerialized && !field.IsStatic;
        }
        /// <summary>
        /// Only settable properties qualify because buildObjectFromValues must write them back; a
        /// getter-only property such as Osoba.Własność is skipped.
        /// </summary>
        private static bool isProper(PropertyInfo property)
        {
            return property.CanWrite;
        }
        /// <summary>
        /// Lists fields first, then properties, using the same filters as saving and loading, so
        /// the names match the keys of Values.
        /// </summary>
        public static List<string> ExtractMembersNames()
        {
            var names = new List<string>();
            var objectType = typeof(T);
            var fields = objectType.GetFields();
            foreach (var field in fields)
                if (isProper(field))
                    names.Add(field.Name);
            var properties = objectType.GetProperties();
            foreach (var property in properties)
                if (isProper(property))
                    names.Add(property.Name);
            return names;
        }
        /// <summary>
        /// Formats each qualifying member with Convert.ToString and the given culture, and a null
        /// member becomes an empty string. Example: Telefon 123456789 becomes "123456789".
        /// </summary>
        private static Dictionary<string, string> extractValues(T settingsObject, IFormatProvider formatProvider)
        {
            if (settingsObject == null)
                throw new SettingsException("Obiekt nie może być pusty (null)");
            var values = new Dictionary<string, string>();
            var objectType = typeof(T);
            var fields = objectType.GetFields();
            foreach (var field in fields)
            {
                if (isProper(field))
                {
                    var value = field.GetValue(settingsObject);
                    values.Add(field.Name, Convert.ToString(value, formatProvider));
                }
            }
            var properties = objectType.GetProperties();
            foreach (var property in properties)
            {
                if (isProper(property))
                {
                    var value = property.GetValue(settingsObject);
                    values.Add(property.Name, Convert.ToString(value, formatProvider));
                }
            }
            return values;
        }
        /// <summary>
        /// Root Settings holds one Setting element per entry, ordered by key, with the key in the
        /// Name attribute and the value as text; an existing file is overwritten.
        /// </summary>
        public void SaveToXml(string filePath)
        {
            // deklaracja instancji dokumentu XML
            var document = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("Settings",
                    from value in Values
                    orderby value.Key
                    select new XElement(settingElementName, new XAttribute(nameAttributeName, value.Key), value.Value)
                    )
                );
            // zapisanie dokumentu w pliku
            document.Save(filePath);
        }
        /// <summary>
        /// Collects every Setting element anywhere in the document, not only direct children of the
        /// root; a repeated Name makes Add throw.
        /// </summary>
        private static Dictionary<string, string> loadValuesFromXml(string path)
        {
            var values = new Dictionary<string, string>();
            var document = XDocument.Load(path);
            var elements = document.Descendants(settingElementName);
            foreach (var item in elements)
            {
                var name = item.Attribute(nameAttributeName).Value;
                var value = item.Value;
                values.Add(name, value);
            }
            return values;
        }
        /// <summary>
        /// Members missing from the file get their own type's default: zero or DateTime.MinValue for
        /// value types, null for references. Text that cannot be parsed makes ChangeType throw.
        /// </summary>
        private static T buildObjectFromValues(Dictionary<string, string> values, IFormatProvider formatProvider)
        {
            var newObject = new T();
            var fields = typeof(T).GetFields();
            foreach (var field in fields)
            {
                if (isProper(field))
                {
                    Object value = null;
                    // Example: the text "123456789" for Telefon becomes int 123456789. A string
                    // member saved from null as "" comes back as "", not null.
                    if (!values.ContainsKey(field.Name))
                        value = field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null;
                    else
                        value = Convert.ChangeType(values[field.Name], field.FieldType, formatProvider);
                    field.SetValue(newObject, value);
                }
            }
            // Properties are filled after fields, so a property setter runs with the fields
            // already assigned.
            var properties = typeof(T).GetProperties();
            foreach (var property in properties)
            {
                if (isProper(property))
                {
                    Object value = null;
                    if (!values.ContainsKey(property.Name))
                        value = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
                    else
                        value = Convert.ChangeType(values[property.Name], property.PropertyType, formatProvider);
                    property.SetValue(newObject, value);
                }
            }
            return newObject;
        }
        /// <summary>
        /// A missing file raises a plain Exception, not SettingsException; XML parse and conversion
        /// errors propagate unchanged.
        /// </summary>
        public static SettingsManager<T> LoadFromXml(string path, IFormatProvider formatProvider = null)
        {
            if (!File.Exists(path))
                throw new Exception("Plik " + path + " nie istnieje");
            if (formatProvider == null)
                formatProvider = System.Globalization.CultureInfo.InvariantCulture;
            var values = loadValuesFromXml(path);
            var settingsObject = buildObjectFromValues(values, formatProvider);
            // The new manager re-extracts Values from the rebuilt object, so its strings are
            // reformatted with formatProvider rather than copied from the file, and file entries
            // that match no member are dropped.
            return new SettingsManager<T>(settingsObject, formatProvider);
        }
    }
}
