/*
 * Polls a reader interface on a background thread and reports each full-length read through
 * ReadCompleteEvent. StartReading launches the loop and StopReading only clears the flag that the
 * loop checks. When the loop ends, its finally block closes the reader and clears mThread. Set
 * Offset and Length before starting, since each poll reads them.
 */
using System;
using System.Threading;


namespace RFID
{
	/// <summary>
	/// Continuously reads tag data on a background thread.
	/// </summary>
	public class ReadThread
	{
		protected RFIDInterface mInterface = null;
		protected Common.Config mSettings = null;

		protected Thread mThread = null;
		protected bool mContinue = false;

		protected int mOffset = 0;
		public int Offset
		{
			get { return mOffset; }
			set { mOffset = value; }
		}

		protected int mLength = 0;
		public int Length
		{
			get { return mLength; }
			set { mLength = value; }
		}

		public ReadThread(RFIDInterface aInterface, Common.Config aSettings)
		{
			mInterface = aInterface;
			mSettings = aSettings;
		}

		#region Event
		public delegate void ReadCompleteDelegate(string aData);
		public event ReadCompleteDelegate ReadCompleteEvent;

		public delegate void ReadErrorDelegate(int aErrorCode, string aErrorMessage);
		public event ReadErrorDelegate ReadErrorEvent;

		public delegate void TagProximityDelegate();
		public event TagProximityDelegate TagProximityEvent;
		#endregion Event

		public virtual bool StartReading()
		{
			bool started = false;
			// Only one worker runs at a time, and a new one can start only after the old worker
			// has cleared mThread.
			if (mThread == null)
			{
				mContinue = true;
				mThread = new Thread(new ThreadStart(continuousRead));
				mThread.Start();
				started = true;
			}

			return started;
		}

		public virtual bool StopReading()
		{
			// The current poll and sleep still finish before the worker closes the reader.
			mContinue = false;
			return true;
		}

		protected virtual void continuousRead()
		{
			try
			{
				while (mContinue)
				{
					string data = mInterface.ReadNext((uint)Offset, (uint)Length);
					// A null result throws here, so it ends the loop through the error path.
					if (data.Length == Length && ReadCompleteEvent != null)
					{
						try
						{
							// Subscriber exceptions are swallowed so that they cannot end polling.
							ReadCompleteEvent(data);
						}
						catch (Exception)
						{
						}

						Thread.Sleep(1000);
					}

					Thread.Sleep(250);
				}
			}
			catch (Exception ex)
			{
				// A failed poll ends the reading. Subscribers get -1, as there is no reader code, and
				// the exception's message.
				if (ReadErrorEvent != null)
				{
					try
					{
						ReadErrorEvent(-1, ex.Message);
					}
					catch (Exception)
					{
					}
				}
			}
			finally
			{
				mInterface.CloseReader();
				mThread = null;
			}
		}
	}
}
