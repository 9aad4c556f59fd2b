// Remplaçant (stand-in) de Unity Localization : une locale choisie et des tables de textes en mémoire.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public class Locale
    {
        public Locale(string code)
        {
            Identifier = new LocaleIdentifier { Code = code };
        }

        public LocaleIdentifier Identifier { get; }
    }

    public struct LocaleIdentifier
    {
        public string Code { get; set; }
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static Locale _selectedLocale;

        public static event Action<Locale> SelectedLocaleChanged;

        public static Locale SelectedLocale
        {
            get { return _selectedLocale; }
            set
            {
                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }

    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, StringTable> _tables = new Dictionary<string, StringTable>();

        /// <summary>Une seule table par nom.</summary>
        public StringTable GetTable(string tableName)
        {
            // Each name has one table shared by all locales, created empty on first request,
            // whereas Unity Localization keeps a separate table per locale and loads it from
            // assets.
            if (!_tables.TryGetValue(tableName, out StringTable table)) _tables[tableName] = table = new StringTable();
            return table;
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTable
    {
        private readonly Dictionary<string, StringTableEntry> _entries = new Dictionary<string, StringTableEntry>();

        /// <summary>null si la clé est absente.</summary>
        public StringTableEntry GetEntry(string key)
        {
            return _entries.TryGetValue(key, out StringTableEntry entry) ? entry : null;
        }

        public StringTableEntry AddEntry(string key, string value)
        {
            return _entries[key] = new StringTableEntry { Value = value };
        }
    }

    public class StringTableEntry
    {
        public string Value { get; set; }
    }
}
