// Reads and writes Apple XML property lists (UTF-8) as Hashtables. No engine API: runs on worker threads.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

public static class PListSerializer
{
	/// <summary>
	/// Adds the keys of the file's root dict to into (existing keys are overwritten, others kept).
	/// dict gives a Hashtable with string keys, integer Int32, real Single, true/false Boolean,
	/// string String, array a Hashtable keyed "0", "1", ... Returns string.Empty or the error.
	/// </summary>
	public static string LoadPlistFromFile(string path, Hashtable into)
	{
		try
		{
			XmlReaderSettings rs = new XmlReaderSettings();
			rs.DtdProcessing = DtdProcessing.Ignore;
			rs.XmlResolver = null;
			rs.IgnoreComments = true;
			rs.IgnoreProcessingInstructions = true;
			XmlDocument doc = new XmlDocument();
			// Keeps whitespace-only strings such as <string> </string>.
			doc.PreserveWhitespace = true;
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (XmlReader r = XmlReader.Create(fs, rs))
				doc.Load(r);
			XmlElement root = doc.DocumentElement;
			if (root != null && root.Name == "plist") root = FirstElement(root);
			if (root == null || root.Name != "dict") return "No root dict in " + path;
			Hashtable h = (Hashtable)ReadValue(root);
			foreach (DictionaryEntry e in h)
				into[e.Key] = e.Value;
			return string.Empty;
		}
		catch (Exception ex)
		{
			return "Plist " + path + " not loaded: " + ex.Message;
		}
	}

	/// <summary>
	/// Writes from as the root dict; keys are written with ToString, null values are skipped. The
	/// file is replaced only when the whole list was built.
	/// </summary>
	public static string SavePlistToFile(string path, Hashtable from)
	{
		try
		{
			XmlWriterSettings ws = new XmlWriterSettings();
			ws.Encoding = new UTF8Encoding(false);
			ws.Indent = true;
			ws.IndentChars = "\t";
			ws.NewLineChars = "\n";
			ws.NewLineHandling = NewLineHandling.Entitize;
			MemoryStream ms = new MemoryStream();
			using (XmlWriter w = XmlWriter.Create(ms, ws))
			{
				w.WriteStartDocument();
				w.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
				w.WriteStartElement("plist");
				w.WriteAttributeString("version", "1.0");
				WriteValue(w, from);
				w.WriteEndElement();
				w.WriteEndDocument();
			}
			File.WriteAllBytes(path, ms.ToArray());
			return string.Empty;
		}
		catch (Exception ex)
		{
			return "Plist " + path + " not saved: " + ex.Message;
		}
	}

	private static XmlElement FirstElement(XmlNode n)
	{
		foreach (XmlNode c in n.ChildNodes)
			if (c is XmlElement e) return e;
		return null;
	}

	// Unknown tags (date, data) give null and their key is left out.
	private static object ReadValue(XmlElement e)
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		switch (e.Name)
		{
		case "dict":
			Hashtable h = new Hashtable();
			string key = null;
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				if (c == null) continue;
				if (c.Name == "key")
					key = c.InnerText;
				else if (key != null)
				{
					object v = ReadValue(c);
					if (v != null) h[key] = v;
					key = null;
				}
			}
			return h;
		case "array":
			Hashtable a = new Hashtable();
			int i = 0;
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				if (c == null) continue;
				object v = ReadValue(c);
				if (v != null) a[i.ToString(inv)] = v;
				i++;
			}
			return a;
		case "integer": return int.Parse(e.InnerText.Trim(), NumberStyles.Integer, inv);
		case "real": return float.Parse(e.InnerText.Trim(), NumberStyles.Float, inv);
		case "true": return true;
		case "false": return false;
		case "string": return e.InnerText;
		}
		return null;
	}

	private static void WriteValue(XmlWriter w, object v)
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		if (v is IDictionary d)
		{
			w.WriteStartElement("dict");
			foreach (DictionaryEntry e in d)
			{
				if (e.Value == null) continue;
				w.WriteElementString("key", Convert.ToString(e.Key, inv));
				WriteValue(w, e.Value);
			}
			w.WriteEndElement();
		}
		else if (v is bool b)
			w.WriteElementString(b ? "true" : "false", null);
		else if (v is float f)
			w.WriteElementString("real", f.ToString("R", inv));
		else if (v is double db)
			w.WriteElementString("real", db.ToString("R", inv));
		else if (v is int || v is long || v is short || v is sbyte || v is uint || v is ulong || v is ushort || v is byte)
			w.WriteElementString("integer", Convert.ToString(v, inv));
		else
			w.WriteElementString("string", Convert.ToString(v, inv));
	}
}
