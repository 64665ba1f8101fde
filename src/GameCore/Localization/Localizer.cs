/*
 * Lazily created singleton that picks the player's language and keeps a static key-to-text
 * dictionary for it. The constructor reads the saved code from PlayerPrefs and falls back to the
 * system language name. It keeps the code only if a Localization loaded from Resources has that
 * langCode, and otherwise uses English. SetLang records the language, rebuilds the dictionary from
 * the matching asset, saves the code and raises OnChangedLanguage so that subscribed labels
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;

namespace GameCore.Localization
{
    public class Localizer
    {
        private const string rootPath = "";
        private const string keyPref = "currentLang";
        private const string defaultLang = "English";
        public static Localization[] localizations;

        private static Localizer _instance;

        public string Language { get; private set; }
        public static event Action<string> OnChangedLanguage;
        /// <summary>
        /// Name of the system language enum value, such as "English", in the same form the
        /// constructor compares with langCode.
        /// </summary>
        public static string deviceLang
        {
            get
            {
                return Application.systemLanguage.ToString();
            }
        }

        public static Localizer instance
        {
            get
            {
                return _instance ?? (_instance = new Localizer());
            }
        }

        /// <summary>
        /// Replaced as a whole by each SetLang, and null when no Localization matches the code;
        /// GetText handles both cases.
        /// </summary>
        public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

        private Localizer()
        {
            Debug.Log("System language " + Application.systemLanguage.ToString());

            // The string default marks that no language has been saved yet.
            string currentLang = PlayerPrefs.GetString(keyPref, "default");
            if (currentLang == "default") currentLang = Application.systemLanguage.ToString();
            Debug.Log("Curr lang string " + currentLang);

            localizations = Resources.LoadAll<Localization>(rootPath);
            bool langFound = false;
            for (int i = 0; i < localizations.Length; i++)
            {
                Debug.Log(localizations[i].langCode);
                if (localizations[i].langCode == currentLang)
                {
                    langFound = true;
                    break;
                }
            }

            if (!langFound)
            {
                Debug.LogError("Lang " + currentLang + " is not exist");
            }

            if (!langFound)
            {
                Debug.LogError("Set default lang");
                this.SetLang(defaultLang);
            }
            else
            {
                this.SetLang(currentLang);
            }
        }

        public static bool Inited()
        {
            return _instance != null;
        }

        public Localization[] GetLocalizations()
        {
            return localizations;
        }

        /// <summary>
        /// The code is saved and the event raised even when no asset matches, in which case the
        /// dictionary becomes null.
        /// </summary>
        public void SetLang(string code)
        {
            this.Language = code;
            Debug.Log("Загружаем словарь для " + code + " из TextAsset");
            dictionary = ReadFromTextAsset(rootPath, code);
            PlayerPrefs.SetString(keyPref, code);

            if (OnChangedLanguage != null)
            {
                OnChangedLanguage(code);
            }
        }

        /// <summary>
        /// Returns the key itself when there is no entry; for example, a missing "play" returns
        /// "play".
        /// </summary>
        public string GetText(string key)
        {
            return dictionary != null && dictionary.ContainsKey(key) ? dictionary[key] : key;
        }

        public Sprite GetSprite(string key)
        {
            string path = "Country/" + key;

            Sprite result = Resources.Load<Sprite>(path);

            if (result == null)
            {
                Debug.LogError("Sprite " + key + " not found in " + Language.ToString() +" language");
                Debug.LogError("Path: " + path);
            }

            return result;
        }

        /// <summary>
        /// Loads the Localization components again and reads the first whose langCode equals lang;
        /// returns null if none matches.
        /// </summary>
        private Dictionary<string, string> ReadFromTextAsset(string path, string lang)
        {
            Localization[] listLocalization = Resources.LoadAll<Localization>(path);
            for (int i = 0; i < listLocalization.Length; i++)
            {
                if (listLocalization[i].langCode == lang)
                {
                    return ReadFromTextAsset(listLocalization[i].excelLocalization, lang);
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the asset as tab-separated text; lang plays no part in the parsing.
        /// </summary>
        private static Dictionary<string, string> ReadFromTextAsset(TextAsset textAsset, string lang)
        {
            Dictionary<string, string> result;
            ReadFromAsset(textAsset, out result);
            return result;
        }

        /// <summary>
        /// Uses the first sheet: the column whose row-0 header equals lang supplies the values,
        /// keyed by column 0 of each row. Returns 0 with an empty table when the asset or that
        /// column is missing, and 1 otherwise; reading starts at the first row, so the header row
        /// also becomes an entry.
        /// </summary>
        private static int ReadFromExcelAsset(TextAsset asset, out Dictionary<string, string> result, string lang)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            result = table;

            if (asset == null)
            {
                return 0;
            }

            XSSFWorkbook workbook = ReadXLSX.ByteArrayToObject(asset.bytes);
            ISheet sheet = workbook.GetSheetAt(0);

            int langIndex = -1;
            for (int col = sheet.GetRow(0).FirstCellNum; col < sheet.GetRow(0).LastCellNum; col++)
            {
                if (sheet.GetRow(0).GetCell(col).ToString() == lang)
                {
                    langIndex = col;
                    break;
                }
            }

            if (langIndex == -1)
            {
                // The language is missing.
                return 0;
            }

            for (int row = sheet.FirstRowNum; row <= sheet.LastRowNum; row++)
            {
                if (sheet != null && sheet.GetRow(row).GetCell(0) != null)
                {
                    string key = sheet.GetRow(row).GetCell(0).ToString();
                    if (!table.ContainsKey(key))
                    {
                        table.Add(key, sheet.GetRow(row).GetCell(langIndex).ToString());
                    }
                }
            }            

            result = table;
            return 1;
        }

        /// <summary>
        /// Each line is split on tabs. The first field is the key and the second the value, later
        /// fields are dropped, and lines with fewer than two fields, such as the blank ones between
        /// \r and \n, are skipped. The first occurrence of a duplicate key wins. For example,
        /// greet&lt;TAB&gt;Hi\nthere stores Hi and there on two lines.
        /// </summary>
        private static int ReadFromAsset(TextAsset asset, out Dictionary<string, string> result)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            result = table;

            if (asset == null)
            {
                return 0;
            }
            char[] stringSeparators = new char[] { '\r', '\n' };
            string[] lines = asset.text.Split(stringSeparators);
            if (lines.Length < 1)
            {
                return 0;
            }

            for (int i = 0; i < lines.Length; ++i)
            {
                string[] parts = lines[i].Split('\t'); // key and value are separated by a tab char
                if (parts.Length < 2)
                {
                    continue;
                }

                parts[1] = parts[1].Replace("\\n", "\n"); // \n from the localization file must be convert to \n symbol

                if (!table.ContainsKey(parts[0]))
                    table.Add(parts[0], parts[1]);
            }

            result = table;
            return 1;
        }
    }
}
