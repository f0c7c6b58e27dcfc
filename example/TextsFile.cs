using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

// Reads a language file in the format that GetTexts writes ([field], then the value or one line per array entry, then a blank line)
// into the public fields of a texts object, as Unity's scene would have serialized them.
public static class TextsFile {

	public static void Load(texts target, string path) {
		string[] lines = File.ReadAllLines(path);
		int i = 0;
		while (i < lines.Length) {
			string header = lines[i++].Trim();
			if (!header.StartsWith("[") || !header.EndsWith("]")) continue;
			// the value lines run until the blank line; values keep their spaces ("Level " is a prefix)
			List<string> values = new List<string>();
			while (i < lines.Length && lines[i].Trim().Length > 0) values.Add(lines[i++]);
			FieldInfo field = target.GetType().GetField(header.Substring(1, header.Length - 2), BindingFlags.Public | BindingFlags.Instance);
			if (field == null) continue;
			if (field.FieldType == typeof(String[])) field.SetValue(target, values.ToArray());
			else if (field.FieldType == typeof(String)) field.SetValue(target, values.Count > 0 ? values[0] : String.Empty);
		}
	}
}
