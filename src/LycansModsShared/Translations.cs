using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace LycansMods.Shared
{
    /// <summary>
    /// Traductions centralisées et légères — aucune dépendance à MenuText, donc utilisable par tous
    /// les mods, qu’ils dépendent ou non de Le_Menu. La langue suit le choix du joueur, sinon la
    /// locale du jeu, sinon la langue du système.
    /// </summary>
    public static class Translations
    {
        /// <summary>
        /// These keys are shared by every mod loaded; a mod using other keys would keep a separate
        /// table.
        /// </summary>
        private const string EntriesKey = "lycans.mods.translations.entries6";
        private const string InstalledKey = "lycans.mods.translations.installed6";
        /// <summary>Code du choix du joueur, stocké ici plutôt que dans chaque mod.</summary>
        private const string OverrideKey = "lycans.mods.translations.language";
        /// <summary>Setter publié par le fournisseur du choix de langue.</summary>
        private const string SetterKey = "lycans.mods.translations.languagesetter";

        /// <summary>Ordre des textes de chaque entrée.</summary>
        public static readonly string[] Languages = { "fr", "en", "de", "es", "tr", "it" };
        /// <summary>
        /// Same order as Languages: index i names Languages[i].
        /// </summary>
        public static readonly string[] LanguageNames = { "Français", "English", "Deutsch", "Español", "Türkçe", "Italiano" };

        /// <summary>Enregistre les traductions d’une clé. N’importe quel mod peut l’appeler.</summary>
        public static void Add(string key, string fr, string en, string de = null, string es = null, string tr = null, string it = null)
        {
            // A later Add with the same key replaces the texts.
            Entries()[key] = new[] { fr, en, de, es, tr, it };
            // Installed before pushing, so later locale changes and spawns push this entry again.
            EnsureInstalled();
            TryPush();
        }

        /// <summary>Texte pour la langue active ; la clé elle-même si elle est inconnue.</summary>
        public static string Get(string key)
        {
            return Entries().TryGetValue(key, out string[] texts) ? Pick(texts) : key;
        }

        /// <summary>Texte pour la langue active ; retombée sur EN si la traduction manque.</summary>
        public static string Text(string fr, string en, string de = null, string es = null, string tr = null, string it = null)
        {
            return Pick(new[] { fr, en, de, es, tr, it });
        }

        private static string Pick(string[] texts)
        {
            // With Language "de", i is 2; a null or empty German text falls back to English, then
            // French.
            int i = Array.IndexOf(Languages, Language);
            string text = i >= 0 && i < texts.Length ? texts[i] : null;
            if (string.IsNullOrEmpty(text)) text = texts[1]; // EN
            return string.IsNullOrEmpty(text) ? texts[0] : text; // FR, dernier recours
        }

        /// <summary>True si la langue active est le français.</summary>
        public static bool IsFrench()
        {
            return Language == "fr";
        }

        /// <summary>Le choix du joueur : "auto" ou un <see cref="Languages"/>. Fonctionne aussi sans Le_Menu.</summary>
        public static string Choice
        {
            get
            {
                return AppDomain.CurrentDomain.GetData(OverrideKey) as string ?? "auto";
            }
        }

        /// <summary>La langue utilisée maintenant — choix manuel d’abord, puis locale de jeu française, puis langue du
        /// système, en dernier recours l’anglais.</summary>
        public static string Language
        {
            get
            {
                string choice = Choice;
                // Any other stored choice, unknown codes included, acts like "auto".
                if (Array.IndexOf(Languages, choice) >= 0) return choice;
                // Only a French game locale is used; any other locale goes on to the system
                // language.
                if (!string.IsNullOrEmpty(GameLocale()) && GameLocale().StartsWith("fr", StringComparison.OrdinalIgnoreCase)) return "fr";
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.German: return "de";
                    case SystemLanguage.Spanish: return "es";
                    case SystemLanguage.Turkish: return "tr";
                    case SystemLanguage.Italian: return "it";
                    default: return "en";
                }
            }
        }

        /// <summary>Modifie le choix, prévient le fournisseur du réglage et met à jour la table.</summary>
        public static void SetLanguage(string choice)
        {
            // Null or empty is stored as "auto", and the setter receives the stored value.
            AppDomain.CurrentDomain.SetData(OverrideKey, string.IsNullOrEmpty(choice) ? "auto" : choice);
            (AppDomain.CurrentDomain.GetData(SetterKey) as Action<string>)?.Invoke(Choice);
            TryPush();
        }

        /// <summary>S’enregistrer comme fournisseur du choix de langue pour l’interface d’options.
        /// Un seul fournisseur à la fois (le dernier gagne).</summary>
        public static void PublishLanguageSetting(string initial, Action<string> save)
        {
            // The new setter is not called here; only later SetLanguage calls reach it.
            AppDomain.CurrentDomain.SetData(SetterKey, save);
            AppDomain.CurrentDomain.SetData(OverrideKey, string.IsNullOrEmpty(initial) ? "auto" : initial);
            TryPush();
        }

        // -------- interne --------

        private static string GameLocale()
        {
            try
            {
                return LocalizationSettings.SelectedLocale?.Identifier.Code ?? "";
            }
            catch
            {
                // Any failure gives "", so Language falls through to the system language.
                return "";
            }
        }

        /// <summary>Enregistré une seule fois, donc jamais de doublon.</summary>
        private static void EnsureInstalled()
        {
            if (AppDomain.CurrentDomain.GetData(InstalledKey) != null) return;
            AppDomain.CurrentDomain.SetData(InstalledKey, true);
            // TryPush does nothing until the table exists, so these events try again later.
            LocalizationSettings.SelectedLocaleChanged += _ => TryPush();
            On.GameManager.Spawned += (orig, self) =>
            {
                orig(self);
                TryPush();
            };
        }

        private static void TryPush()
        {
            try
            {
                StringTable table = LocalizationSettings.StringDatabase.GetTable("UI Text");
                // With no table yet, nothing is pushed and nothing is logged.
                if (table == null) return;
                foreach (KeyValuePair<string, string[]> entry in Entries())
                {
                    string value = Pick(entry.Value);
                    StringTableEntry existing = table.GetEntry(entry.Key);
                    // Keys already in the game's table are overwritten with the mod's text.
                    if (existing != null) existing.Value = value; else table.AddEntry(entry.Key, value);
                }
            }
            catch (Exception e)
            {
                Log.Warning($"[Translations] Table « UI Text » pas encore prête : {e.Message}");
            }
        }

        private static Dictionary<string, string[]> Entries()
        {
            // Shared through the AppDomain; the type uses only framework types, so every
            // assembly's copy of this class matches it.
            if (AppDomain.CurrentDomain.GetData(EntriesKey) is Dictionary<string, string[]> entries) return entries;
            var fresh = new Dictionary<string, string[]>();
            AppDomain.CurrentDomain.SetData(EntriesKey, fresh);
            return fresh;
        }
    }
}
