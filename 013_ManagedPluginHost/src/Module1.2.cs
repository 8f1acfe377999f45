using System;
using System.Runtime.InteropServices;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;

internal partial class Module1
{
    internal static void CopyConnectionStateData(ConnectionStateData source, ConnectionStateData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    internal static void CopyPositionData(PositionData source, PositionData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    internal static void CopyAccountData(AccountData source, AccountData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

    internal static void CopyOrderData(OrderData source, OrderData destination)
    {
        var sourceContent = RecordData.GetContent((IRecordData)source);
        var destinationContent = RecordData.GetContent((IRecordData)destination);
        foreach (var field in sourceContent.Fields.Keys)
        {
            destinationContent[field] = sourceContent[field];
        }
    }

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

        throw new DataValidationException("unknown field definition type");
    }
}
