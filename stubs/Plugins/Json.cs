// Stand-in for the JSON plugin the scripts call: decodes through System.Text.Json into Hashtable, ArrayList, float, string, bool, null.
using System;
using System.Collections;
using System.Text.Json;

public static class JSON {
	static bool lastOk = true;
	static int lastIndex = -1, lastLine = -1;
	static string lastText = "";

	public static object JsonDecode(string json) {
		lastText = json ?? "";
		lastOk = true;
		lastIndex = lastLine = -1;
		try {
			using (JsonDocument doc = JsonDocument.Parse(lastText))
				return Convert(doc.RootElement);
		} catch (JsonException e) {
			lastOk = false;
			lastLine = (int)(e.LineNumber ?? 0);
			lastIndex = 0;
			for (int l = 0; l < lastLine && lastIndex >= 0; l++)
				lastIndex = lastText.IndexOf('\n', lastIndex) + 1;
			lastIndex = Math.Min(Math.Max(lastIndex, 0) + (int)(e.BytePositionInLine ?? 0), lastText.Length);
			return null;
		}
	}

	static object Convert(JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject())
				table[p.Name] = Convert(p.Value);
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(Convert(item));
			return list;
		case JsonValueKind.Number: return (float)e.GetDouble();
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}

	public static bool LastDecodeSuccessful() {
		return lastOk;
	}

	public static int GetLastErrorIndex() {
		return lastIndex;
	}

	public static string GetLastErrorSnippet() {
		if (lastIndex < 0)
			return "";
		int start = Math.Max(0, lastIndex - 10);
		return lastText.Substring(start, Math.Min(lastText.Length, lastIndex + 10) - start);
	}

	public static int GetLastErrorLine() {
		return lastLine < 0 ? -1 : lastLine + 1;
	}
}
