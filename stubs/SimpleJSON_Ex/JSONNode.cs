// SimpleJSON_Ex: a small JSON reader and writer (a tree of JSONNode) for the save data, the settings and the server's replies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SimpleJSON_Ex
{
    /// <summary>
    /// One JSON value: an object, an array, a string, a number, a bool or null.
    /// Reading a key or index that isn't there gives a blank node: it equals null, reads as "" and
    /// 0/false, and once it is given content it puts itself (and any blank nodes above it) where it
    /// was read. A node made with new JSONNode() is such a blank node, belonging nowhere.
    /// </summary>
    public class JSONNode
    {
        enum Kind { Null, Text, Number, Bool, Object, Array }

        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        static readonly Regex jsonNumber = new Regex(@"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$");

        Kind kind;
        string value = string.Empty;
        List<string> keys;
        Dictionary<string, JSONNode> members;
        List<JSONNode> items;

        // Where a blank node goes once it gets content: under blankKey, else at blankIndex.
        JSONNode blankParent;
        string blankKey;
        int blankIndex;

        public JSONNode()
        {
        }

        protected void BecomeObject()
        {
            Become(Kind.Object);
        }

        protected void BecomeArray()
        {
            Become(Kind.Array);
        }

        void Become(Kind k)
        {
            if (kind != k)
            {
                kind = k;
                value = string.Empty;
                keys = null;
                members = null;
                items = null;
                if (k == Kind.Object)
                {
                    keys = new List<string>();
                    members = new Dictionary<string, JSONNode>();
                }
                else if (k == Kind.Array)
                {
                    items = new List<JSONNode>();
                }
            }

            if (!ReferenceEquals(blankParent, null))
            {
                JSONNode parent = blankParent;
                blankParent = null;
                if (blankKey != null)
                    parent[blankKey] = this;
                else
                    parent[blankIndex] = this;
            }
        }

        void SetValue(string text, Kind k)
        {
            Become(k);
            value = text;
        }

        static JSONNode Own(JSONNode node)
        {
            if (ReferenceEquals(node, null))
                return new JSONNode();
            node.blankParent = null;
            return node;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (kind == Kind.Object && members.TryGetValue(aKey, out node))
                    return node;
                return new JSONNode { blankParent = this, blankKey = aKey };
            }
            set
            {
                if (kind == Kind.Array)
                {
                    this[-1] = value;
                    return;
                }
                if (kind != Kind.Object)
                    Become(Kind.Object);
                if (members.ContainsKey(aKey) == false)
                    keys.Add(aKey);
                members[aKey] = Own(value);
            }
        }

        /// <summary>Index -1 (or any index past the end of an object) adds at the end; an index past
        /// the end of an array first fills the gap with nulls.</summary>
        public JSONNode this[int aIndex]
        {
            get
            {
                if (kind == Kind.Array && aIndex >= 0 && aIndex < items.Count)
                    return items[aIndex];
                if (kind == Kind.Object && aIndex >= 0 && aIndex < keys.Count)
                    return members[keys[aIndex]];
                return new JSONNode { blankParent = this, blankKey = null, blankIndex = aIndex };
            }
            set
            {
                if (kind == Kind.Object)
                {
                    if (aIndex >= 0 && aIndex < keys.Count)
                        members[keys[aIndex]] = Own(value);
                    else
                        this[keys.Count.ToString(inv)] = value;
                    return;
                }
                if (kind != Kind.Array)
                    Become(Kind.Array);
                if (aIndex >= 0 && aIndex < items.Count)
                {
                    items[aIndex] = Own(value);
                    return;
                }
                while (aIndex > items.Count)
                    items.Add(new JSONNode());
                items.Add(Own(value));
            }
        }

        public string Value
        {
            get { return kind == Kind.Text || kind == Kind.Number || kind == Kind.Bool ? value : string.Empty; }
            set
            {
                if (value == null)
                    SetValue(string.Empty, Kind.Null);
                else
                    SetValue(value, Kind.Text);
            }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, inv, out i))
                    return i;
                return (int)AsDouble;
            }
            set { SetValue(value.ToString(inv), Kind.Number); }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
            set { SetValue(value.ToString("R", inv), Kind.Number); }
        }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, inv, out d) ? d : 0.0;
            }
            set { SetValue(value.ToString("R", inv), Kind.Number); }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                    return b;
                return AsDouble != 0.0;
            }
            set { SetValue(value ? "true" : "false", Kind.Bool); }
        }

        public int Count
        {
            get
            {
                if (kind == Kind.Object)
                    return keys.Count;
                if (kind == Kind.Array)
                    return items.Count;
                return 0;
            }
        }

        /// <summary>The object's keys in the order they were added (a copy, safe to change the node
        /// while going through it); none for any other node.</summary>
        public IEnumerable<string> Keys
        {
            get { return kind == Kind.Object ? new List<string>(keys) : new List<string>(); }
        }

        /// <summary>Adds at the end (a blank or plain value node becomes an array).</summary>
        public void Add(JSONNode aItem)
        {
            this[-1] = aItem;
        }

        /// <summary>Removes the key from an object and gives back its node, or null.</summary>
        public JSONNode Remove(string aKey)
        {
            JSONNode node;
            if (kind != Kind.Object || members.TryGetValue(aKey, out node) == false)
                return null;
            members.Remove(aKey);
            keys.Remove(aKey);
            return node;
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? null : new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        static bool IsNull(object o)
        {
            JSONNode n = o as JSONNode;
            return ReferenceEquals(o, null) || (!ReferenceEquals(n, null) && n.kind == Kind.Null);
        }

        /// <summary>A blank or JSON-null node equals null.</summary>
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

        /// <summary>The node as JSON text, which Parse reads back.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        void Write(StringBuilder sb)
        {
            switch (kind)
            {
                case Kind.Object:
                    sb.Append('{');
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(',');
                        WriteString(sb, keys[i]);
                        sb.Append(':');
                        members[keys[i]].Write(sb);
                    }
                    sb.Append('}');
                    break;
                case Kind.Array:
                    sb.Append('[');
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(',');
                        items[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
                case Kind.Bool:
                    sb.Append(value);
                    break;
                case Kind.Number:
                    // NaN, Infinity and the like are no JSON numbers: they go as strings.
                    if (jsonNumber.IsMatch(value))
                        sb.Append(value);
                    else
                        WriteString(sb, value);
                    break;
                case Kind.Text:
                    WriteString(sb, value);
                    break;
                default:
                    sb.Append("null");
                    break;
            }
        }

        static void WriteString(StringBuilder sb, string s)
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
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4", inv));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// Reads JSON text; null for empty text. Unquoted words are taken as values (or keys), so
        /// loosely written text still reads. Throws FormatException on text that isn't JSON.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null || aJSON.Trim().Length == 0)
                return null;
            int pos = 0;
            JSONNode node = ReadValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw Error(aJSON, pos);
            return node;
        }

        static FormatException Error(string s, int pos)
        {
            return new FormatException(string.Format("JSON: unexpected {0} at {1}", pos < s.Length ? "'" + s[pos] + "'" : "end", pos));
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
                throw Error(s, pos);
            pos++;
        }

        static JSONNode ReadValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
                throw Error(s, pos);

            char c = s[pos];
            if (c == '{')
            {
                JSONNode o = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    return o;
                }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string key = pos < s.Length && s[pos] == '"' ? ReadString(s, ref pos) : ReadWord(s, ref pos);
                    Expect(s, ref pos, ':');
                    o[key] = ReadValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, '}');
                    return o;
                }
            }
            if (c == '[')
            {
                JSONNode a = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    return a;
                }
                while (true)
                {
                    a.Add(ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, ']');
                    return a;
                }
            }
            if (c == '"')
                return new JSONData(ReadString(s, ref pos));

            string word = ReadWord(s, ref pos);
            JSONNode node = new JSONNode();
            double d;
            if (word == "null")
                return node;
            if (word == "true" || word == "false")
                node.SetValue(word, Kind.Bool);
            else if (double.TryParse(word, NumberStyles.Float, inv, out d))
                node.SetValue(word, Kind.Number);
            else
                node.SetValue(word, Kind.Text);
            return node;
        }

        static string ReadWord(string s, ref int pos)
        {
            int start = pos;
            while (pos < s.Length && ",:[]{}\"".IndexOf(s[pos]) < 0 && char.IsWhiteSpace(s[pos]) == false)
                pos++;
            if (pos == start)
                throw Error(s, pos);
            return s.Substring(start, pos - start);
        }

        static string ReadString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= s.Length)
                    break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        int code;
                        if (pos + 4 > s.Length || int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, inv, out code) == false)
                            throw Error(s, pos);
                        sb.Append((char)code);
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Error(s, pos);
        }
    }

    /// <summary>A JSON object: members by key, in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        public JSONClass()
        {
            BecomeObject();
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        public JSONArray()
        {
            BecomeArray();
        }
    }

    /// <summary>A JSON string value.</summary>
    public class JSONData : JSONNode
    {
        public JSONData(string aData)
        {
            Value = aData;
        }
    }
}
