/*
 * Declares a single method that passes a flag about deleting PDB files into configuration.
 */
using System;

namespace CALNETEC.Environment.UpdatePackages
{
  public interface ICARuntimeEnvironmentConnector
  {
    void SetDeletePDBsInConfig(bool yDoDelete);
  }

}
