/*
 * Copies every field of one trading record into another of the same kind, maps COM variant type
 * codes to .NET types, builds a multi-line text dump of a record for the event log, and finds the
 * plugin's XML manifest in a directory. The copy helpers and AppendRecordData both reach a
 * record's named fields through RecordData.GetContent. The logging helpers share one List<string>
 * that the caller passes in. AppendLogLine and AppendRecordData add entries to it and return it
 * for chaining, and WriteLogLines then joins it and writes it out. FindPluginManifest tests each
 * candidate file with IsPluginManifest and returns the first that passes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using Exception = System.Exception;

internal partial class Module1
{
    /// <summary>
    /// Walks the source's field names and assigns each value into the destination under the same
    /// name. The loop only visits names the source has, so it never writes a field that exists only
    /// in the destination.
    /// </summary>
    internal static void CopyConnectionStateData(ConnectionStateData source, ConnectionStateData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    /// <summary>
    /// Same name-by-name field copy as CopyConnectionStateData, applied to position records.
    /// </summary>
    internal static void CopyPositionData(PositionData source, PositionData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    /// <summary>
    /// Same name-by-name field copy as CopyConnectionStateData, applied to account records.
    /// </summary>
    internal static void CopyAccountData(AccountData source, AccountData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    /// <summary>
    /// Same name-by-name field copy as CopyConnectionStateData, applied to order records.
    /// </summary>
    internal static void CopyOrderData(OrderData source, OrderData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    /// <summary>
    /// Same name-by-name field copy as CopyConnectionStateData, applied to execution records.
    /// </summary>
    internal static void CopyExecutionData(ExecutionData source, ExecutionData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    /// <summary>
    /// Maps a COM variant type to the matching .NET type.
    /// </summary>
    internal static Type GetFieldType(ushort varType)
    {
        // VT_ARRAY is a flag bit OR-ed onto the element type, so each array code is matched as the
        // flag combined with a supported scalar code. For example, VT_ARRAY combined with VT_R8
        // maps to double[].
        const ushort arrayFlag = (ushort)VarEnum.VT_ARRAY;

        if (varType == (ushort)VarEnum.VT_BOOL)
            return typeof(bool);
        if (varType == (ushort)VarEnum.VT_I4)
            return typeof(int);
        if (varType == (ushort)VarEnum.VT_R8)
            return typeof(double);
        if (varType == (ushort)VarEnum.VT_BSTR)
            return typeof(string);
        if (varType == (ushort)VarEnum.VT_DATE)
            return typeof(DateTime);
        if (varType == (arrayFlag | (ushort)VarEnum.VT_R8))
            return typeof(double[]);
        if (varType == (arrayFlag | (ushort)VarEnum.VT_I4))
            return typeof(int[]);
        if (varType == (arrayFlag | (ushort)VarEnum.VT_BOOL))
            return typeof(bool[]);
        if (varType == (arrayFlag | (ushort)VarEnum.VT_DATE))
            return typeof(DateTime[]);
        if (varType == (arrayFlag | (ushort)VarEnum.VT_BSTR))
            return typeof(string[]);

        // Every other code is rejected, including arrays of element types not listed above.
        throw new DataValidationException("unknown field definition type");
    }

    /// <summary>
    /// Returns the same list it was given, so calls can be chained before WriteLogLines.
    /// </summary>
    internal static List<string> AppendLogLine(List<string> log, string value)
    {
        log.Add(value);
        return log;
    }

    internal static List<string> AppendRecordData(List<string> log, MiroZa.quaviRel.Trading.Internals.IRecordData value)
    {
        // Each entry carries its own trailing newline because WriteLogLines joins the entries with
        // no separator.
        log.Add(string.Format("Type: {0}, content:", value.GetType().FullName) + Environment.NewLine);
        MiroZa.quaviRel.Trading.Internals.IRecordDataContent content = MiroZa.quaviRel.Trading.Internals.RecordData.GetContent(value);
        foreach (string field in content.Fields.Keys)
        {
            // A null value skips the array formatters and string.Format renders it as empty,
            // giving field = ''. Otherwise the string, int and OrderAction array formatters are
            // tried in that order, and short-circuiting stops at the first one that accepts the
            // value. Only when none match is the value formatted generically, and for any other
            // array type that prints just the type name.
            if (content[field] == null || ((!AppendStringArrayField(log, field, content[field]) && !AppendInt32ArrayField(log, field, content[field])) && !AppendOrderActionArrayField(log, field, content[field])))
            {
                log.Add(string.Format("{0} = '{1}'", field, content[field]) + Environment.NewLine);
            }
        }
        return log;
    }

    internal static bool AppendStringArrayField(List<string> log, string field, object @object)
    {
        bool result;
        // Matches the exact runtime type string[] only. A null or any other type returns false so
        // the caller can try the next formatter. For example, {"A","B"} under field Sym becomes
        // Sym = 'A, B'.
        if (@object != null && @object.GetType() == typeof(string[]))
        {
            string[] textArray = (string[])@object;
            string arg = string.Join(", ", textArray);
            string str = string.Format("{0} = '{1}'", field, arg) + Environment.NewLine;
            log.Add(str);
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal static bool AppendInt32ArrayField(List<string> log, string field, object @object)
    {
        bool result;
        // Exact int[] match only; any other type returns false without writing anything.
        if (@object != null && @object.GetType() == typeof(int[]))
        {
            int[] values = (int[])@object;
            string str = string.Format("{0} = '{1}'", field, JoinInt32Values(values)) + Environment.NewLine;
            log.Add(str);
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal static bool AppendOrderActionArrayField(List<string> log, string field, object @object)
    {
        bool result;
        // Exact OrderAction[] match only; any other type returns false without writing anything.
        if (@object != null && @object.GetType() == typeof(MiroZa.quaviRel.Trading.OrderAction[]))
        {
            MiroZa.quaviRel.Trading.OrderAction[] values = (MiroZa.quaviRel.Trading.OrderAction[])@object;
            string str = string.Format("{0} = '{1}'", field, JoinOrderActionNames(values)) + Environment.NewLine;
            log.Add(str);
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Converts each element with ToString before joining. For example, {1, 2, 3} becomes "1, 2,
    /// 3", and an empty array yields an empty string.
    /// </summary>
    internal static string JoinInt32Values(int[] values)
    {
        int index = 0;
        string[] texts = new string[values.Length];
        while (index < texts.Length)
        {
            texts[index] = values[index].ToString();
            index++;
        }
        return string.Join(", ", texts);
    }

    /// <summary>
    /// Enum ToString gives each member's name, or its number when the value is not a defined
    /// member.
    /// </summary>
    internal static string JoinOrderActionNames(MiroZa.quaviRel.Trading.OrderAction[] values)
    {
        int index = 0;
        string[] names = new string[values.Length];
        while (index < names.Length)
        {
            names[index] = values[index].ToString();
            index++;
        }
        return string.Join(", ", names);
    }

    /// <summary>
    /// Writes the text that AppendLogLine and AppendRecordData gathered as one event log entry.
    /// </summary>
    internal static void WriteLogLines(List<string> log)
    {
        // The joined text is passed as the argument to a "{0}" format rather than as the format
        // itself. This keeps braces inside field values from being parsed as format items.
        Trading.EventLog.WriteLine("{0}", string.Concat(log));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsPluginManifest(System.IO.FileInfo fileInfo)
    {
        bool result;
        try
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // references.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileInfo.FullName);
            // Only the root element's name is checked, ignoring case; nothing below the root is
            // inspected.
            if (string.Compare(xmlDocument.DocumentElement.Name, "Plugin", StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        catch (Exception)
        {
            // Any failure while loading, such as an unreadable file or malformed XML, is reported
            // as not a manifest instead of propagating.
            return false;
        }
        return result;
    }

    internal static string FindPluginManifest(string directoryPath)
    {
        System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(directoryPath);
        if (!directoryInfo.Exists)
        {
            throw new Exception("Directory " + directoryPath + " does not exist");
        }
        // Only the top directory is searched, and only files with the .manifest extension are
        // candidates.
        System.IO.FileInfo[] files = directoryInfo.GetFiles("*.manifest");
        int count = files.Length;
        if (count == 0)
        {
            // An empty candidate list and a list with no valid manifest both end in the same
            // message.
            throw new Exception("Could not find add-in XML manifest in target directory.");
        }
        int index = 0;
        if (0 < count)
        {
            System.IO.FileInfo fileInfo;
            do
            {
                fileInfo = files[index];
                // Returns the first candidate in GetFiles order whose root is Plugin. GetFiles
                // does not promise an order, so with several valid manifests the one chosen is not
                // fixed.
                if (Module1.IsPluginManifest(fileInfo))
                {
                    return fileInfo.FullName;
                }
                index++;
            }
            while (index < files.Length);
        }
        throw new Exception("Could not find add-in XML manifest in target directory.");
    }
}
