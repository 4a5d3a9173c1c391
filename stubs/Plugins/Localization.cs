// Stand-in for Unity's Localization package: locales are Locale assets under
// Resources/Localization/Locales, and each string table is a StringTable asset at
// Resources/Localization/<locale>/<table>.json; a key with no entry gives the key back. A
// LocalizeStringEvent hands its entry to its listeners when enabled and when the locale changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        public override string ToString() => name;
    }

    [Serializable]
    public class LocalizedString
    {
        public string TableReference = "", TableEntryReference = "";
        public LocalizedString() { }
        public LocalizedString(string table, string entry) { TableReference = table; TableEntryReference = entry; }
        public string GetLocalizedString() => string.IsNullOrEmpty(TableReference)
            ? Settings.LocalizationSettings.StringDatabase.GetLocalizedString(TableEntryReference)
            : Settings.LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference);
    }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        public LocalizedString StringReference = new LocalizedString();
        public Events.UnityEvent<string> OnUpdateString = new Events.UnityEvent<string>();

        void OnEnable()
        {
            Settings.LocalizationSettings.SelectedLocaleChanged += LocaleChanged;
            RefreshString();
        }

        void OnDisable() => Settings.LocalizationSettings.SelectedLocaleChanged -= LocaleChanged;
        void LocaleChanged(Locale locale) => RefreshString();
        public void RefreshString() => OnUpdateString.Invoke(StringReference.GetLocalizedString());
    }
}

namespace UnityEngine.Localization.Tables
{
    public class SharedTableData
    {
        public class SharedTableEntry { public string Key; }
        public List<SharedTableEntry> Entries = new List<SharedTableEntry>();
    }

    public class StringTable : ScriptableObject
    {
        [SerializeField] Dictionary<string, string> entries = new Dictionary<string, string>();
        public SharedTableData SharedData => new SharedTableData { Entries = entries.Keys.Select(k => new SharedTableData.SharedTableEntry { Key = k }).ToList() };
        public string GetValue(string key) => entries.TryGetValue(key, out var v) ? v : null;
    }
}

namespace UnityEngine.Localization.Settings
{
    using UnityEngine.Localization.Tables;

    public class LocalizedStringDatabase
    {
        public string DefaultTable = "Default";
        public string GetLocalizedString(string key) => GetLocalizedString(DefaultTable, key);
        public string GetLocalizedString(string table, string key)
        {
            var locale = LocalizationSettings.SelectedLocale;
            var t = locale == null ? null : Resources.Load<StringTable>($"Localization/{locale.name}/{table}");
            return t?.GetValue(key) ?? key;
        }
    }

    public class AvailableLocales
    {
        public List<Locale> Locales => Resources.LoadAll<Locale>("Localization/Locales").ToList();
    }

    public static class LocalizationSettings
    {
        static Locale selected;
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
        public static AvailableLocales AvailableLocales { get; } = new AvailableLocales();
        /// <summary>
        /// Gives a new AsyncOperation on each read. The package returns an AsyncOperationHandle
        /// that completes when the settings are loaded.
        /// </summary>
        public static AsyncOperation InitializationOperation => new AsyncOperation();
        public static event Action<Locale> SelectedLocaleChanged;
        public static Locale SelectedLocale
        {
            get => selected ??= AvailableLocales.Locales.FirstOrDefault();
            set
            {
                if (selected == value) return;
                selected = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }
    }
}
