using Common;

namespace RFID
{
	/// <summary>
	/// RFIDInterface is an abstracting layer for the RFID functionality.
	/// The goal is to have RFIDInterface to generic from the different RFID DLLs from various vendors.
	/// This should allow to have consistent code across all these different RFID DLLs.
	/// </summary>
	public interface RFIDInterface
	{
		/// <summary>
		/// Initialized the RFID Reader
		/// </summary>
		bool Initialize();

		/// <summary>
		/// Makes sure the RFID Reader is initialized
		/// </summary>
		bool IsInitialized();

		/// <summary>
		/// Gets the settings used for controlling the RFID reader.
		/// </summary>
		Common.Config GetSettings();

		/// <summary>
		/// Resets the RFID Reader to its default state.
		/// </summary>
		bool ResetReader();

		/// <summary>
		/// Closes the RFID Reader
		/// </summary>
		bool CloseReader();

		/// <summary>
		/// Reads the current RFID tag
		/// </summary>
		/// <param name="aOffset">Offset into the RFID data</param>
		/// <param name="aLength">Length in bytes of the data to read</param>
		/// <returns>Returns a string with the data from the RFID.</returns>
		string Read(uint aOffset, uint aLength);

		/// <summary>
		/// Starts a thread that continuously reads RFID data.
		/// </summary>
		ReadThread ReadContinuous(uint aOffset, uint aLength, int aBank);
		/// <summary>
		/// Called repeatedly by the ReadThread worker, every 250 ms, or 1250 ms after a reported
		/// read. A read is reported only when the returned string is exactly aLength characters
		/// long. A null result or an exception ends the worker, which raises ReadErrorEvent and
		/// then calls CloseReader.
		/// </summary>
		string ReadNext(uint aOffset, uint aLength);

		/// <summary>
		/// Writes to the RFID tag
		/// </summary>
		/// <param name="aOffset">Offset to start writing at</param>
		/// <param name="aData">Data to write.</param>
		bool Write(uint aOffset, string aData);

		/// <summary>
		/// Gets the status of the RFID reader.
		/// </summary>
		int GetStatus();

		/// <summary>
		/// Converts the error code into a human readible string
		/// </summary>
		/// <param name="aErr">Error number to convert.</param>
		string ConvertErrorCode(int aErr);

		/// <summary>
		/// Gets a human readible string of the error in the RFID reader
		/// </summary>
		string GetErrorString();

		/// <summary>
		/// Returns the version number of the Dll Interface
		/// </summary>
		/// <returns>Returns a string that contains the DLL version of the currently running RFID dll</returns>
		string GetDLLVersion();

		/// <summary>
		/// Returns a string with the current system type (hardware platform) of the RFID Reader.
		/// </summary>
		string GetSystemType();

		/// <summary>
		/// Returns a string with the date the DLL was compiled and released   
		/// </summary>
		string GetDateOfRelease();
	}

}
