/*
 * Declares a DataItem type for reader settings, constructed from a Config.
 */
using Common;

namespace RFID
{
	public class RFIDSettings : DataItem
	{
		public RFIDSettings(Config aConfig)
		{
		}
	}
}
