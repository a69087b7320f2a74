/*
 * Stores localized strings keyed by text id. Each row holds an id followed by one column per
 * language, in Lang enum order. Lookups return the text for a requested language, or for
 * currentLanguage when none is given, and fall back to the id itself when the id is unknown.
 * CorrectFormat converts spreadsheet escapes into real characters and is also used by other row
 * parsers.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextManager
{
    public class Text
    {
        private string m_id = string.Empty;
        private List<string> m_texts;

        public Text(string[] data)
        {
            m_id = data[0];
            m_texts = new List<string>();
            // Column i+1 becomes the entry at index i, so language columns must follow the EN, DE,
            // JP order of Lang.
            for (int i = 1; i < data.Length; i++)
            {
                // Using "" to have text is text, Excel will remove "" and remove the \n, \t, \r character and make a new line
                // so we have to change that into special character
                m_texts.Add(CorrectFormat(data[i]));
            }
        }

        public string Id
        {
            get { return m_id; }
        }

        public string ToString(Lang lang)
        {
            int index = (int)lang;
            // A row with fewer language columns than the requested index yields an empty string
            // and does not throw.
            if (index < m_texts.Count)
                return m_texts[index];
            return string.Empty;
        }

        public override string ToString()
        {
            // This always returns the first language column, and it throws if the row held only an
            // id.
            return m_texts[0];
        }
    }
    private Dictionary<string, Text> texts;
    
    public enum Lang { EN, DE, JP, MAX};
    public Lang currentLanguage;
    
    public TextManager()
    {
        texts = new Dictionary<string, Text>();
        currentLanguage = Lang.EN;
    }

    public void AddText(string[] data)
    { 
        Text t = new Text(data);
        // Dictionary.Add throws if two rows share the same id.
        texts.Add(t.Id, t);
    }

    public Text GetText(string id)
    {
        Text t = null;
        if (!texts.TryGetValue(id, out t))
            return null;

        return t;
    }

    public string GetTextString(string id, Lang language = Lang.MAX)
    {
        Text t = GetText(id);
        if (t == null)
            return id;

        // MAX works as a "use current language" marker in this method.
        return t.ToString(language == Lang.MAX ? currentLanguage : language);
    }

    public string[] GetMenuItemsText()
    {
        string[] items;
        // In debug builds the list starts with an extra GM tools entry, which shifts every later
        // item by one index.
        if (SystemController.IS_DEBUG)
        {
            items = new string[8] { 
              "TXT_MENU_GMTOOLS"
            , "TXT_MENU_SHOP"
            , "TXT_MENU_MANAGER"
            , "TXT_MENU_UPGRADE"
            , "TXT_MENU_ACHIVEMENT"
            , "TXT_MENU_RESET"
            , "TXT_MENU_FRIEND"
            , "TXT_MENU_SETTING"
        };
        }
        else
        {
            items = new string[7] { 
            "TXT_MENU_SHOP"
            , "TXT_MENU_MANAGER"
            , "TXT_MENU_UPGRADE"
            , "TXT_MENU_ACHIVEMENT"
            , "TXT_MENU_RESET"
            , "TXT_MENU_FRIEND"
            , "TXT_MENU_SETTING"
            };
        }
        
        return items;
    }

    public static string CorrectFormat(string input)
    {
        // The escape replacements run before the quote handling. For example, the input "Say
        // ""hi""" first collapses doubled quotes to "Say "hi"" and then loses its outer quotes,
        // giving Say "hi".
        string result = input.Replace("\\n", "\n");
        result = result.Replace("\\r", "\r");
        result = result.Replace("\\t", "\t");
        result = result.Replace("<br>", "\r\n"); //for iOS, will display \r\n when \n is setted
        result = result.Replace("\"\"", "\""); // Excel will using "" to escape "
        // Outer quotes are stripped only when both ends are quotes and the string has at least two
        // characters.
        if (result.Length >= 2 && result[0] == '"' && result[result.Length-1] == '"')
            result = result.Substring(1, result.Length - 2);
        return result;
    }
}
