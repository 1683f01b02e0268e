using CALNETEC.DataTransfer.Primitives;

namespace CALNETEC.DataTransfer.Actors {
	#region interface IEDTReader : IEDTStream
	//Class:			IEDTReader
	//Base Classes:		IEDTStream
	//Purpose:			interface for the reader
	public interface IEDTReader : IEDTStream {
		#region interface
		
		//Function:			BOOL ReadNextTable()
		//Output:			BOOL, true if parsing successful, else false
		//Description:		reads the next table of the Stream and stores it in DataTransfer.EDTDataTable
		bool ReadNextTable();
		
		//Function:			BOOL NextManipulationContext()
		//Output:			BOOL, true if parsing successful, else false
		//Description:		reads the next ManipulationsContext of the Stream and stores its information in DataTransfer.EDTDataTable
		bool NextManipulationContext();
		
		//Function:			EDTDataTable get_DataTable()
		//Output:			EDTDataTable
		//Description:		returns the read table
		CALNETEC.DataTransfer.Primitives.EDTDataTable DataTable {get;}
		
		//Function:			EDTManipulationInfo get_ManipulationContext()
		//Output:			EDTManipulationInfo
		//Description:		returns the current manipulation context
		CALNETEC.DataTransfer.Primitives.EDTManipulationInfo ManipulationContext {get;}
		#endregion
	}
	#endregion
}
