using CALNETEC.DataTransfer.Primitives;

namespace CALNETEC.DataTransfer.Actors {
	#region interface IEDTWriter : IEDTStream
	//Class:			IEDTWriter
	//Base Classes:		IEDTStream
	//Purpose:			interface for the writer
	public interface IEDTWriter : IEDTStream {
		#region interface

        //Function:			EndWrite()
        //Input:			-
        //
        //Description:		ends the write process and finalizes the file.
        void EndWrite();
		
		//Function:			WriteTable()
		//Input:			yTable the DataTable
		//				
		//Description:		Writes a CALNETEC.DataTransfer.Primitives.EDTDataTable
		void WriteTable(EDTDataTable yTable);
		
		//Function:			StartManipulationContext()
		//
		//Description:		Erstellt den Anfang eines Tabellencontexts und schliesst ggf ein existierendes
		void StartManipulationContext(EDTManipulationInfo yManipulationInfo);
		
		//Function:			StartUndefinedManipulationsContext()
		//
		//Description:		Erstellt den Anfang eines Tabellencontexts und schliesst ggf ein existierendes
		void StartUndefinedManipulationsContext();

		//Function:			flush()
		//Description:		writes the document to stream and finalizes the stream for writing. Any further writtings after flush are INVALID and may corrupt the data.
		void Flush();
		#endregion
	}
	#endregion
}
