using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Common.ObjectDescriptions
{
	/// <summary>
	/// Summary description for IObjectDescriptionProvidingManager: Interface musz EINZIG(?!) in AP
	/// implementiert werden, damit Codegenerator die OjectDescriptions in der Datenbank des
	/// Terminalhosts richtig funktionieren.
	/// </summary>
	public interface IObjectDescriptionProvidingManager
	{
      /// <summary>
      /// yTProvider supplies the transaction to work in, yTempTableName names the temporary table
      /// to work on, and yListener receives exceptions.
      /// </summary>
      void CompleteDescription
      (
       String yTempTableName, 
       TransactionProvider yTProvider, 
       ExceptionListener yListener
      );
    }
}
