// Small replacement of SimpleJSON (the old API with JSONClass), written from the game's callers.
// Objects keep their keys in insertion (text) order and can be read by position; a missing key
// gives a "lazy" node that equals null, reads as empty, and creates itself in its parent when
// something is assigned into it. Scalars are kept as text; ToString writes every scalar quoted
// except null, true and false.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        /// <summary>
        /// On a JSONData this gives a lazy node that equals null and keeps nothing assigned into
        /// it, because the base Attach is empty; SimpleJSON's own JSONNode returns null from both
        /// indexers.
        /// </summary>
        public virtual JSONNode this[int index]
        {
            get { return new JSONLazy(this, null, index); }
            set { }
        }

        public virtual JSONNode this[string key]
        {
            get { return new JSONLazy(this, key, -1); }
            set { }
        }

        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public int AsInt
        {
            get
            {
                int result;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    return result;
                // Unlike SimpleJSON's AsInt, which gives 0 for any text that is not a whole
                // number, this stub falls back to a double and truncates toward zero: "2.9" gives
                // 2 and "-2.9" gives -2.
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (int)d;
                return 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONNode Remove(int index)
        {
            return null;
        }

        // Called by a lazy child when something is assigned into it.
        internal virtual void Attach(string key, int index, JSONNode child)
        {
        }

        internal virtual void Write(StringBuilder sb)
        {
            sb.Append("null");
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        // With a string the callers mean the node's value.
        public override bool Equals(object obj)
        {
            string s = obj as string;
            if (s != null)
                return Value == s;
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(object o)
        {
            if (o == null)
                return true;
            JSONLazy lazy = o as JSONLazy;
            return lazy is not null && lazy.Created is null;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(Real(a), b is JSONNode ? Real((JSONNode)b) : b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        static JSONNode Real(JSONNode n)
        {
            JSONLazy lazy = n as JSONLazy;
            return lazy is not null && lazy.Created is not null ? lazy.Created : n;
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? null : new JSONData(s);
        }

        public static implicit operator string(JSONNode n)
        {
            return ReferenceEquals(n, null) ? null : n.Value;
        }

        internal static void WriteString(StringBuilder sb, string s)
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
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        internal static void WriteChild(StringBuilder sb, JSONNode n)
        {
            if (ReferenceEquals(n, null))
                sb.Append("null");
            else
                n.Write(sb);
        }
    }

    // A string, number, true, false or null, kept as text.
    public class JSONData : JSONNode
    {
        string value;
        // true, false and null as read from JSON text: written without quotes.
        bool literal;

        public JSONData(string value)
        {
            this.value = value;
        }

        internal JSONData(string value, bool literal)
        {
            this.value = value;
            this.literal = literal;
        }

        public override string Value
        {
            get { return value; }
            set { this.value = value; literal = false; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (literal)
                sb.Append(value);
            else
                WriteString(sb, value ?? string.Empty);
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= items.Count)
                    return new JSONLazy(this, null, index);
                return items[index];
            }
            set
            {
                if (index < 0 || index >= items.Count)
                    items.Add(value);
                else
                    items[index] = value;
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public void Add(JSONNode item)
        {
            items.Add(item);
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count)
                return null;
            JSONNode n = items[index];
            items.RemoveAt(index);
            return n;
        }

        internal override void Attach(string key, int index, JSONNode child)
        {
            this[index] = child;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteChild(sb, items[i]);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        int IndexOf(string key)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].Key == key)
                    return i;
            return -1;
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                if (i < 0)
                    return new JSONLazy(this, key, -1);
                return items[i].Value;
            }
            set { Add(key, value); }
        }

        // The i-th value in insertion order; null out of range.
        public override JSONNode this[int index]
        {
            // With no setter here, assigning obj[i] on a JSONClass goes to JSONNode's empty setter
            // and changes nothing; SimpleJSON's JSONClass replaces the i-th value instead.
            get
            {
                if (index < 0 || index >= items.Count)
                    return null;
                return items[index].Value;
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        // Replaces the value of an existing key in place, else adds the key at the end.
        public void Add(string key, JSONNode item)
        {
            int i = IndexOf(key);
            if (i >= 0)
                items[i] = new KeyValuePair<string, JSONNode>(key, item);
            else
                items.Add(new KeyValuePair<string, JSONNode>(key, item));
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count)
                return null;
            JSONNode n = items[index].Value;
            items.RemoveAt(index);
            return n;
        }

        internal override void Attach(string key, int index, JSONNode child)
        {
            if (key != null)
                Add(key, child);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, items[i].Key);
                sb.Append(':');
                WriteChild(sb, items[i].Value);
            }
            sb.Append('}');
        }
    }

    // A missing key or index. Equals null and reads as empty until something is assigned into it;
    // then it creates the node it stands for (object, array or value) in its parent.
    class JSONLazy : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        readonly int index;
        internal JSONNode Created;

        internal JSONLazy(JSONNode parent, string key, int index)
        {
            this.parent = parent;
            this.key = key;
            this.index = index;
        }

        void Create(JSONNode node)
        {
            Created = node;
            parent.Attach(key, index, node);
        }

        internal override void Attach(string childKey, int childIndex, JSONNode child)
        {
            if (Created is null)
                Create(childKey != null ? (JSONNode)new JSONClass() : new JSONArray());
            Created.Attach(childKey, childIndex, child);
        }

        public override JSONNode this[int i]
        {
            // There is no setter for an index here, so assigning lazy[i] falls to JSONNode's empty
            // setter and is dropped; SimpleJSON's lazy creator makes a new array holding the value
            // and attaches it to the parent.
            get { return Created is not null ? Created[i] : new JSONLazy(this, null, i); }
        }

        public override JSONNode this[string k]
        {
            get { return Created is not null ? Created[k] : new JSONLazy(this, k, -1); }
            set { Attach(k, -1, value); }
        }

        public override string Value
        {
            get { return Created is not null ? Created.Value : string.Empty; }
            set
            {
                if (Created is not null)
                    Created.Value = value;
                else
                    Create(new JSONData(value));
            }
        }

        public override int Count
        {
            get { return Created is not null ? Created.Count : 0; }
        }

        public override JSONNode Remove(int i)
        {
            return Created is not null ? Created.Remove(i) : null;
        }

        internal override void Write(StringBuilder sb)
        {
            if (Created is not null)
                Created.Write(sb);
            else
                sb.Append("null");
        }
    }

    public static class JSON
    {
        // Empty text gives null; text that is not JSON throws a FormatException.
        public static JSONNode Parse(string text)
        {
            if (text == null || text.Trim().Length == 0)
                return null;
            int pos = 0;
            JSONNode n = ReadValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos != text.Length)
                throw Error(text, pos);
            return n;
        }

        static Exception Error(string text, int pos)
        {
            return new FormatException("JSON Parse: unexpected input at " + pos);
        }

        static void SkipSpace(string t, ref int pos)
        {
            while (pos < t.Length && char.IsWhiteSpace(t[pos]))
                pos++;
        }

        static void Expect(string t, ref int pos, char c)
        {
            SkipSpace(t, ref pos);
            if (pos >= t.Length || t[pos] != c)
                throw Error(t, pos);
            pos++;
        }

        static JSONNode ReadValue(string t, ref int pos)
        {
            SkipSpace(t, ref pos);
            if (pos >= t.Length)
                throw Error(t, pos);
            char c = t[pos];
            if (c == '{')
            {
                pos++;
                JSONClass obj = new JSONClass();
                SkipSpace(t, ref pos);
                if (pos < t.Length && t[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace(t, ref pos);
                    if (pos >= t.Length || t[pos] != '"')
                        throw Error(t, pos);
                    string key = ReadString(t, ref pos);
                    Expect(t, ref pos, ':');
                    obj.Add(key, ReadValue(t, ref pos));
                    SkipSpace(t, ref pos);
                    if (pos < t.Length && t[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(t, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                pos++;
                JSONArray arr = new JSONArray();
                SkipSpace(t, ref pos);
                if (pos < t.Length && t[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ReadValue(t, ref pos));
                    SkipSpace(t, ref pos);
                    if (pos < t.Length && t[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(t, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"')
                return new JSONData(ReadString(t, ref pos));
            int start = pos;
            while (pos < t.Length && (char.IsLetterOrDigit(t[pos]) || t[pos] == '-' || t[pos] == '+' || t[pos] == '.'))
                pos++;
            string word = t.Substring(start, pos - start);
            if (word == "true" || word == "false" || word == "null")
                return new JSONData(word, true);
            double d;
            // A bare word other than true, false, null or a number throws here, whereas
            // SimpleJSON's own parser takes any unquoted token as a string value.
            if (word.Length == 0 || !double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error(t, start);
            return new JSONData(word);
        }

        static string ReadString(string t, ref int pos)
        {
            pos++;
            StringBuilder sb = new StringBuilder();
            while (pos < t.Length)
            {
                char c = t[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= t.Length)
                    break;
                char e = t[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > t.Length)
                            throw Error(t, pos);
                        sb.Append((char)int.Parse(t.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Error(t, pos);
        }
    }
}
