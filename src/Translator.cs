/*
 * Holds a string-to-string dictionary loaded from JSON that has language, subject, dictionary and
 * optional font fields, and translates keys through it. LoadDictionary replaces the contents in
 * place, which lets Localization hand out an empty Translator first and fill it after a download.
 * Translate falls back to the key itself, and the replace methods fill numbered "<<n>>"
 * placeholders.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;
using UnityEngine;

public class Translator {

	protected Dictionary<string,string> dictionary;

	private string _language;
	private string _subject;
	private string _fontName;
	private Font _font;

	private Translator() {}

	public Translator(TextAsset textFile) : this(textFile.text, textFile.name) {}

	private Translator(string text) : this(text, "<unnamed>") {}

	public Translator(string text, string name) {
		LoadDictionary(text, name);
	}

	public string language {
		get { return _language; }
	}

	public string subject {
		get { return _subject; }
	}

	public string fontName {
		get { return _fontName; }
	}

	/// <summary>
	/// Returns the decoded object only when it is a Hashtable that holds language, subject and a
	/// Hashtable dictionary; anything else gives null, and a failed decode is logged with its error
	/// index and snippet.
	/// </summary>
	protected static Hashtable Parse(string text) {
		
		object dto = JSON.JsonDecode(text);
		
		if(dto == null || JSON.LastDecodeSuccessful() == false) {
			Debug.LogError(JSON.GetLastErrorIndex() + ": " + JSON.GetLastErrorSnippet());
		} else if(dto is Hashtable) {
			
			Hashtable result = (Hashtable)dto;
			
			// Data Result
			if(result.Contains("language") && result.Contains("subject") &&
			   result.Contains("dictionary") && result["dictionary"] is Hashtable) {
				return result;
			}
		}
		
		return null;
	}

	private Dictionary<string,string> MakeDictionary(Hashtable ht) {
		Dictionary<string, string> result = new Dictionary<string, string>();
		
		foreach(DictionaryEntry pair in ht) {
			// Each key and value is cast to string.
			result.Add((string)pair.Key, (string)pair.Value);
		}
		
		return result;
	}

	public void LoadDictionary(string text, string name) {

		Hashtable dto = Parse(text);

		if(dto != null) {
			dictionary = MakeDictionary((Hashtable)dto["dictionary"]);
			_language = (string)dto["language"];
			_subject = (string)dto["subject"];
			// Parse does not require "font"; when it is absent, fontName is null.
			_fontName = (string)dto["font"];
		} else {
			Debug.Log("TextAsset '" + name + "' is invalid!\n\"" + text + "\"\n");
			// On text that is not valid, the current dictionary and fields are kept and the
			// exception passes to the caller.
			throw new System.Exception("TextAsset '" + name + "' is invalid!\n\"" + text + "\"\n");
		}
	}

	public string Translate(string word) {

		if(word == null) {
			return string.Empty;
		}
		
		// Unknown keys, and a Translator that has no dictionary yet, return the key itself, so
		// missing entries show as their identifiers.
		if(dictionary == null || dictionary.ContainsKey(word) == false) {
			return word;
		}
		
		return dictionary[word];
	}

	public string TranslateReplace(string word, params string[] replacements) {

		StringBuilder build = new StringBuilder(Translate(word));

		// Placeholders are numbered from 1: replacements[0] fills every "<<1>>". Example: "Score
		// <<1>> of <<2>>" with ("3", "10") gives "Score 3 of 10".
		for(int x = 0; x < replacements.Length; x++) {
			StringBuilder buildTemp = new StringBuilder("<<");
			buildTemp.Append((x + 1).ToString());
			buildTemp.Append(">>");

			build.Replace(buildTemp.ToString(), replacements[x]);
		}

		return build.ToString();
	}

	public string MultiTranslateReplace(string word, params string[] replacements) {
		
		StringBuilder build = new StringBuilder(Translate(word));
		
		for(int x = 0; x < replacements.Length; x++) {
			StringBuilder buildTemp = new StringBuilder("<<");
			buildTemp.Append((x + 1).ToString());
			buildTemp.Append(">>");
			
			// Each replacement is translated before it is inserted, so dictionary keys can be
			// passed as arguments.
			build.Replace(buildTemp.ToString(), Translate(replacements[x]));
		}
		
		return build.ToString();
	}
   
    public void DebugContent() {
        Debug.Log(language + " - " + subject);
        foreach(KeyValuePair<string,string> pair in dictionary) {
            Debug.Log(pair.Key + " : " + (pair.Value));
        }
    }

    public bool ContainsEntry(string key) {
    	// Checks only the loaded entries, without Translate's fallback to the key.
    	return dictionary.ContainsKey(key);
    }

	/// <summary>
	/// Nothing in this class sets it; LoadDictionary reads only fontName from the data.
	/// </summary>
	public Font font {
		get {
			return _font;
		}
		set {
			_font = value;
		}
	}

}
