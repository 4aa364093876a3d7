// Stand-in for the SimpleJSON library: a small JSON parser and compact writer (JSON.Parse, JSONNode, JSONArray, JSONObject).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Throws FormatException on malformed text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ParseValue(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            if (i != aJSON.Length)
            {
                throw new FormatException("JSON: unexpected text at " + i);
            }
            return node;
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }
        }

        /// <summary>Steps over a ',' and says whether one was there.</summary>
        static bool NextItem(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i < s.Length && s[i] == ',')
            {
                i++;
                return true;
            }
            return false;
        }

        static void Expect(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c)
            {
                throw new FormatException("JSON: expected '" + c + "' at " + i);
            }
            i++;
        }

        static JSONNode ParseValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length)
            {
                throw new FormatException("JSON: unexpected end");
            }
            char c = s[i];
            if (c == '{')
            {
                var obj = new JSONObject();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}')
                {
                    i++;
                    return obj;
                }
                do
                {
                    SkipSpace(s, ref i);
                    // Keys must be quoted here, or a FormatException is thrown. SimpleJSON's
                    // parser also accepts an unquoted token before ':' as a key.
                    if (i >= s.Length || s[i] != '"')
                    {
                        throw new FormatException("JSON: expected a key at " + i);
                    }
                    string key = ParseString(s, ref i);
                    Expect(s, ref i, ':');
                    obj.Add(key, ParseValue(s, ref i));
                }
                while (NextItem(s, ref i));
                Expect(s, ref i, '}');
                return obj;
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']')
                {
                    i++;
                    return arr;
                }
                do
                {
                    arr.Add(ParseValue(s, ref i));
                }
                while (NextItem(s, ref i));
                Expect(s, ref i, ']');
                return arr;
            }
            if (c == '"')
            {
                return new JSONString(ParseString(s, ref i));
            }
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
            {
                i++;
            }
            string word = s.Substring(start, i - start);
            // Literals are matched case-sensitively here, and any other unquoted word must parse
            // as a number or Parse throws. SimpleJSON lower-cases the token first and keeps an
            // unknown word as a string value.
            switch (word)
            {
                case "true": return new JSONBool(true);
                case "false": return new JSONBool(false);
                case "null": return new JSONNull();
            }
            double d;
            if (word.Length == 0 || !double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                throw new FormatException("JSON: bad value at " + start);
            }
            return new JSONNumber(d);
        }

        static string ParseString(string s, ref int i)
        {
            var sb = new StringBuilder();
            i++;
            while (true)
            {
                if (i >= s.Length)
                {
                    throw new FormatException("JSON: unterminated string");
                }
                char c = s[i++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = s[i++];
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
        }

        internal static void WriteString(StringBuilder sb, string v)
        {
            sb.Append('"');
            foreach (char c in v)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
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
    }

    /// <summary>A missing key or index and JSON null are JSONNull, which == null, reads 0, "" and an empty array, and converts to a null string.</summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            // On a node that is not an object this gives a new JSONNull, so chained lookups such
            // as node["a"]["b"] never throw. SimpleJSON's base JSONNode indexer gives a C# null
            // instead.
            get { return new JSONNull(); }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONNull(); }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public JSONArray AsArray
        {
            // A node that is not an array gives a new empty JSONArray here, so foreach and Count
            // work on it. SimpleJSON's AsArray gives null for such a node.
            get { return this as JSONArray ?? new JSONArray(); }
        }

        /// <summary>Array elements, or an object's values, in order.</summary>
        public virtual IEnumerator<JSONNode> GetEnumerator()
        {
            yield break;
        }

        internal abstract void Write(StringBuilder sb);

        /// <summary>Compact JSON.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        static bool IsNull(object o)
        {
            return o is null || o is JSONNull;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            return ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public static implicit operator string(JSONNode d)
        {
            return IsNull(d) ? null : d.Value;
        }

        public static implicit operator float(JSONNode d)
        {
            return IsNull(d) ? 0 : d.AsFloat;
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }
    }

    public sealed class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONNull(); }
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public void Add(JSONNode aItem)
        {
            list.Add(aItem);
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public sealed class JSONObject : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { return dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONNull(); }
        }

        public override int Count
        {
            get { return dict.Count; }
        }

        /// <summary>Adding an existing key replaces its value in place.</summary>
        public void Add(string aKey, JSONNode aItem)
        {
            dict[aKey] = aItem;
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            return dict.Values.GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in dict)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                JSON.WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public sealed class JSONString : JSONNode
    {
        readonly string data;

        public JSONString(string aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            JSON.WriteString(sb, data);
        }
    }

    public sealed class JSONNumber : JSONNode
    {
        readonly double data;

        public JSONNumber(double aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    public sealed class JSONBool : JSONNode
    {
        readonly bool data;

        public JSONBool(bool aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    public sealed class JSONNull : JSONNode
    {
        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
