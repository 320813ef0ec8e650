// Stand-in for Unity's Localization package (UnityEngine.Localization): not the package. Its
// string and asset tables are held in memory for each locale, filled by the caller, and read for
// the locale selected at the time of the call.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    public class Locale : Object { }

    /// <summary>A table name and an entry key; empty while either is missing.</summary>
    public abstract class LocalizedReference
    {
        public string TableReference { get; set; }
        public string TableEntryReference { get; set; }

        public bool IsEmpty => string.IsNullOrEmpty(TableReference) || string.IsNullOrEmpty(TableEntryReference);
    }

    public class LocalizedString : LocalizedReference
    {
        public LocalizedString(string tableReference, string entryReference)
        {
            TableReference = tableReference;
            TableEntryReference = entryReference;
        }

        public AsyncOperationHandle<string> GetLocalizedStringAsync()
        {
            return new(LocalizationTables.Find(TableReference, TableEntryReference) as string
                       ?? $"No translation found for '{TableEntryReference}' in {TableReference}");
        }
    }

    public class LocalizedAsset<TObject> : LocalizedReference where TObject : Object
    {
        public AsyncOperationHandle<TObject> LoadAssetAsync() => new(LocalizationTables.Find(TableReference, TableEntryReference) as TObject);
    }
}

namespace UnityEngine.Localization.Tables
{
    /// <summary>The entries of every string and asset table, by locale, table name and key.</summary>
    public static class LocalizationTables
    {
        private static readonly Dictionary<(Locale, string, string), object> Entries = new();

        public static void AddEntry(Locale locale, string table, string key, object value) => Entries[(locale, table, key)] = value;

        internal static object Find(string table, string key) => Entries.GetValueOrDefault((LocalizationSettings.SelectedLocale, table, key));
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
            get => _selectedLocale;
            set
            {
                if (_selectedLocale == value) return;
                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }
    }
}
