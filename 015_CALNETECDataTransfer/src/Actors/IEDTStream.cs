namespace CALNETEC.DataTransfer.Actors {
	#region interface IEDTStream
	//Class:			IEDTStream
	//Base Classes:		-
	//Purpose:			interface for the reader/writer interface
	public interface IEDTStream {
		#region interface

		//Function:			Close()
		//Output:			-
		//Description:		closes the datatransfer-package
		void Close();
		#endregion
	}
	#endregion
}
