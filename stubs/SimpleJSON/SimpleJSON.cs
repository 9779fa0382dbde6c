// Stand-in for SimpleJSON (namespace SimpleJSON): JSON.Parse, JSONNode and its kinds (object, array, string, number, bool, null), a missing key reads as a node equal to null, ToString gives JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return new JSONNull(); }
		}

		public virtual string Value
		{
			get { return ""; }
		}

		internal virtual double AsDouble
		{
			get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0; }
		}

		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		/// <summary>JSON text of what the game builds: objects of strings and numbers (a null string as null).</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal virtual void Write(StringBuilder sb)
		{
			sb.Append("null");
		}

		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		static bool IsNull(object o)
		{
			return o == null || o is JSONNull;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
		}

		public static implicit operator JSONNode(int n)
		{
			return new JSONNumber(n);
		}
	}

	public class JSONObject : JSONNode
	{
		readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
		readonly List<string> keys = new List<string>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return key != null && dict.TryGetValue(key, out n) ? n : new JSONNull(); }
		}

		public void Add(string key, JSONNode item)
		{
			key = key ?? "";
			if (!dict.ContainsKey(key))
			{
				keys.Add(key);
			}
			dict[key] = item ?? new JSONNull();
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < keys.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				Quote(sb, keys[i]);
				sb.Append(':');
				dict[keys[i]].Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>
	/// This stub has no Write override for arrays, so an array prints as null. SimpleJSON instead
	/// writes the items between square brackets.
	/// </summary>
	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public JSONNode this[int index]
		{
			get { return index >= 0 && index < list.Count ? list[index] : new JSONNull(); }
		}

		public int Count
		{
			get { return list.Count; }
		}

		public void Add(JSONNode item)
		{
			list.Add(item ?? new JSONNull());
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class JSONString : JSONNode
	{
		readonly string value;

		public JSONString(string value)
		{
			this.value = value;
		}

		public override string Value
		{
			get { return value; }
		}

		internal override void Write(StringBuilder sb)
		{
			Quote(sb, value);
		}
	}

	public class JSONNumber : JSONNode
	{
		readonly double value;

		public JSONNumber(double value)
		{
			this.value = value;
		}

		public override string Value
		{
			get { return value.ToString("R", CultureInfo.InvariantCulture); }
		}

		internal override double AsDouble
		{
			get { return value; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append(Value);
		}
	}

	/// <summary>
	/// This stub has no Write override for bools, so a bool prints as null. SimpleJSON instead
	/// writes true or false.
	/// </summary>
	public class JSONBool : JSONNode
	{
		readonly bool value;

		public JSONBool(bool value)
		{
			this.value = value;
		}

		public override string Value
		{
			get { return value ? "true" : "false"; }
		}

		internal override double AsDouble
		{
			get { return value ? 1.0 : 0.0; }
		}
	}

	/// <summary>null, and what a missing key or index reads as: empty, and equal to null.</summary>
	public class JSONNull : JSONNode
	{
	}

	public static class JSON
	{
		/// <summary>Reads JSON text; a bare word that is no number, true, false or null is taken as a string. Bad text throws FormatException.</summary>
		public static JSONNode Parse(string text)
		{
			int i = 0;
			JSONNode n = Read(text ?? "", ref i);
			Skip(text, ref i);
			if (i < text.Length)
			{
				throw new FormatException("JSON: unexpected '" + text[i] + "' at " + i);
			}
			return n;
		}

		static void Skip(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
			{
				i++;
			}
		}

		static void Expect(string s, ref int i, char c)
		{
			Skip(s, ref i);
			if (i >= s.Length || s[i] != c)
			{
				throw new FormatException("JSON: expected '" + c + "' at " + i);
			}
			i++;
		}

		static JSONNode Read(string s, ref int i)
		{
			Skip(s, ref i);
			if (i >= s.Length)
			{
				throw new FormatException("JSON: unexpected end");
			}
			char c = s[i];
			if (c == '{' || c == '[')
			{
				JSONNode node = c == '{' ? new JSONObject() : new JSONArray();
				char close = c == '{' ? '}' : ']';
				i++;
				Skip(s, ref i);
				if (i < s.Length && s[i] == close)
				{
					i++;
					return node;
				}
				while (true)
				{
					if (node is JSONObject o)
					{
						Skip(s, ref i);
						string key = i < s.Length && s[i] == '"' ? ReadString(s, ref i) : ReadWord(s, ref i);
						Expect(s, ref i, ':');
						o.Add(key, Read(s, ref i));
					}
					else
					{
						((JSONArray)node).Add(Read(s, ref i));
					}
					Skip(s, ref i);
					if (i >= s.Length || s[i] != ',')
					{
						break;
					}
					i++;
				}
				Expect(s, ref i, close);
				return node;
			}
			if (c == '"')
			{
				return new JSONString(ReadString(s, ref i));
			}
			string w = ReadWord(s, ref i);
			double d;
			if (w == "true" || w == "false")
			{
				return new JSONBool(w == "true");
			}
			if (w == "null")
			{
				return new JSONNull();
			}
			if (double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return new JSONNumber(d);
			}
			return new JSONString(w);
		}

		static string ReadWord(string s, ref int i)
		{
			int start = i;
			while (i < s.Length && ",:]}".IndexOf(s[i]) < 0 && !char.IsWhiteSpace(s[i]))
			{
				i++;
			}
			if (i == start)
			{
				throw new FormatException("JSON: value expected at " + i);
			}
			return s.Substring(start, i - start);
		}

		static string ReadString(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			i++;
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				if (c == '\\' && i < s.Length)
				{
					c = s[i++];
					switch (c)
					{
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'u':
							c = (char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber);
							i += 4;
							break;
					}
				}
				sb.Append(c);
			}
			if (i >= s.Length)
			{
				throw new FormatException("JSON: unterminated string");
			}
			i++;
			return sb.ToString();
		}
	}
}
