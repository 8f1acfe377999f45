/*
 * Writes a text dump of any object, to the console or to a given TextWriter, using reflection.
 * Each static Write call builds a one-off dumper that holds the depth limit and the writer, then
 * WriteObject walks the value. Scalars and strings print on one line each, and sequences print
 * element by element. Other objects first print their public fields and properties on one
 * tab-aligned line, then recurse into their reference-typed members while the nesting level stays
 * below the depth limit.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

public class ObjectDumper
{
    /// <summary>
    /// Current nesting level. Each level adds two spaces of indent, and recursion stops once it
    /// reaches depth.
    /// </summary>
    private int level;
    /// <summary>
    /// Column count since the last line break, used by WriteTab. Indent written by WriteIndent is
    /// not counted, so columns are measured from the end of the indent.
    /// </summary>
    private int pos;
    private int depth;
    private TextWriter writer;

    public static void Write(object o)
    {
        // Depth 0 prints only the top object's own line: nested members and nested sequences are
        // named but never expanded.
        Write(o, 0);
    }

    public static void Write(object o, int depth)
    {
        ObjectDumper dumper = new ObjectDumper(depth);
        dumper.WriteObject(null, o);
    }

    public static void Write(object element, int depth, TextWriter log)
    {
        ObjectDumper dumper = new ObjectDumper(depth);
        // Replaces the console writer that the constructor set.
        dumper.writer = log;
        dumper.WriteObject(null, element);
    }

    private ObjectDumper(int depth)
    {
        writer = Console.Out;
        this.depth = depth;
    }

    private void Write(string s)
    {
        if (s != null)
        {
            writer.Write(s);
            pos += s.Length;
        }
    }

    private void WriteIndent()
    {
        for (int i = 0; i < level; i++)
        {
            writer.Write("  ");
        }
    }

    private void WriteLine()
    {
        writer.WriteLine();
        pos = 0;
    }

    private void WriteTab()
    {
        Write("  ");
        // Adds a two-space gap, then pads to the next multiple of 8. For example, after "Name=Bob"
        // pos is 8, the gap makes it 10, and padding stops at 16.
        while (pos % 8 != 0)
        {
            Write(" ");
        }
    }

    private void WriteObject(string prefix, object o)
    {
        // Null, every value type and strings are leaves, and each takes one full line of its own.
        if (o == null || o is ValueType || o is string)
        {
            WriteIndent();
            Write(prefix);
            WriteValue(o);
            WriteLine();
        }
        else if (o is IEnumerable)
        {
            foreach (object element in ((IEnumerable)o))
            {
                // A nested sequence gets a "..." placeholder line and is expanded one level deeper
                // only while level is below depth. Strings are excluded here because they are
                // enumerable too.
                if (element is IEnumerable && !(element is string))
                {
                    WriteIndent();
                    Write(prefix);
                    Write("...");
                    WriteLine();
                    if (level < depth)
                    {
                        level++;
                        WriteObject(prefix, element);
                        level--;
                    }
                }
                else
                {
                    // Scalar elements and plain objects are written at the same level, and with
                    // the same prefix, as the sequence itself.
                    WriteObject(prefix, element);
                }
            }
        }
        else
        {
            // Public instance members are read once and reused by both passes below: first a
            // one-line summary, then the expansion of reference-typed members.
            MemberInfo[] members = o.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);
            WriteIndent();
            Write(prefix);
            bool propWritten = false;
            foreach (MemberInfo m in members)
            {
                FieldInfo f = m as FieldInfo;
                PropertyInfo p = m as PropertyInfo;
                if (f != null || p != null)
                {
                    if (propWritten)
                    {
                        WriteTab();
                    }
                    else
                    {
                        propWritten = true;
                    }
                    Write(m.Name);
                    Write("=");
                    Type t = f != null ? f.FieldType : p.PropertyType;
                    // Scalars print their value. Reference members only show "..." or "{ }" here,
                    // and are expanded in the second pass.
                    if (t.IsValueType || t == typeof(string))
                    {
                        WriteValue(f != null ? f.GetValue(o) : p.GetValue(o, null));
                    }
                    else
                    {
                        if (typeof(IEnumerable).IsAssignableFrom(t))
                        {
                            Write("...");
                        }
                        else
                        {
                            Write("{ }");
                        }
                    }
                }
            }
            if (propWritten) WriteLine();
            // Second pass: each non-null reference member is dumped one level deeper, prefixed
            // with its name and a colon.
            if (level < depth)
            {
                foreach (MemberInfo m in members)
                {
                    FieldInfo f = m as FieldInfo;
                    PropertyInfo p = m as PropertyInfo;
                    if (f != null || p != null)
                    {
                        Type t = f != null ? f.FieldType : p.PropertyType;
                        if (!(t.IsValueType || t == typeof(string)))
                        {
                            object value = f != null ? f.GetValue(o) : p.GetValue(o, null);
                            if (value != null)
                            {
                                level++;
                                WriteObject(m.Name + ": ", value);
                                level--;
                            }
                        }
                    }
                }
            }
        }
    }

    private void WriteValue(object o)
    {
        if (o == null)
        {
            Write("null");
        }
        else if (o is DateTime)
        {
            // Dates print in the current culture's short date form, so the time of day is dropped.
            Write(((DateTime)o).ToShortDateString());
        }
        else if (o is ValueType || o is string)
        {
            Write(o.ToString());
        }
        else if (o is IEnumerable)
        {
            Write("...");
        }
        else
        {
            Write("{ }");
        }
    }
}
