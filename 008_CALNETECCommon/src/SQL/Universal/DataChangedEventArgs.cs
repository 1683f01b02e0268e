/*
 * Carries a data holder and the names of its changed fields to event handlers; both are kept
 * exactly as passed in, and the array is returned without copying.
 */
using System;

namespace CALNETEC.Common.SQL.Universal;

public class DataChangedEventArgs : EventArgs
{
    private UniversalDataHolderBase _dataHolder;

    private string[] _changedFieldNames;

    public DataChangedEventArgs(UniversalDataHolderBase yDataHolder, string[] yFieldNames)
    {
        _dataHolder = yDataHolder;
        _changedFieldNames = yFieldNames;
    }

    public UniversalDataHolderBase DataHolder => _dataHolder;

    public string[] ChangedFieldNames => _changedFieldNames;
}
