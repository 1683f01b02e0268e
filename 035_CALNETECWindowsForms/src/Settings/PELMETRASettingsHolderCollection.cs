/*
 * A registry of settings holders indexed by name, which loads and saves them lazily. The getter
 * restores a holder from the settings store the first time it is fetched, and the setter writes a
 * holder to the store as soon as it is assigned.
 */
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
    #pragma warning disable 0067
    #pragma warning disable 0168
    #pragma warning disable 0169
    #pragma warning disable 0414
    #pragma warning disable 1591

// ######################################################################
public class PELMETRASettingsHolderCollection
// ######################################################################
{
    private HashtableEx<string, PELMETRASettingsHolder> _htxHolders = new HashtableEx<string, PELMETRASettingsHolder>();

    public PELMETRASettingsHolderCollection()
    {
    }

    public void RegisterSettingsHolder(string yName, PELMETRASettingsHolder yHolder)
    {
        // Registering only stores the holder. Nothing is read or written, and an existing holder
        // with the same name is replaced.
        _htxHolders[yName] = yHolder;
    }

    public PELMETRASettingsHolder this[string yName]
    {
        get
        {
            // The holder is restored before it is returned, so the caller sees stored values. A
            // holder already marked IsSettingsRestoredOnce is not read again.
            EnsureHolderInitialized(yName);
            return _htxHolders[yName];
        }
        set
        {
            _htxHolders[yName] = value;
            // Assigning a holder persists it immediately. RegisterSettingsHolder, by contrast,
            // stores it without writing.
            EnsureHolderPersisted(yName);
        }
    }

    private void EnsureHolderInitialized(string yName)
    {
        PELMETRASettingsHolder _holder = _htxHolders[yName];
        // Names with a null entry are passed over, so no read or write is attempted for them.
        if (_holder != null)
        {
            if (!_holder.IsSettingsRestoredOnce)
            {
                _holder.PersisterJIT.ReadFromSettingsStore();
            }
        }
    }

    private void EnsureHolderPersisted(string yName)
    {
        PELMETRASettingsHolder _holder = _htxHolders[yName];
        if (_holder != null)
        {
            _holder.PersisterJIT.WriteToSettingsStore();
        }
    }
}
}
