using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

using Symbol.RFID3;
using Common;

namespace RFID_U
{
    /// <summary>
    /// Continuous inventory. It polls buffered tags every 500 ms, counts sightings per tag ID,
    /// reports the whole list after each poll, and signals completion when the loop ends, with
    /// false when a poll failed.
    /// </summary>
    public class ReadThreadU : RFID.ReadThread
    {
        public delegate void ReadDataCallbackDelegate(List<TagDataHolder> aHolder);
        private ReadDataCallbackDelegate myReadDataCallback = null;

        public delegate void ReadUHFDataCompleteDelegate(bool aComplete);
        private ReadUHFDataCompleteDelegate myReadDataCompleteCallback = null;

        // registration code for callback method
        public event ReadDataCallbackDelegate ReadDataProgressEvent
        {
            // Synchronized accessors lock the instance, so subscribing and unsubscribing are
            // serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myReadDataCallback += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myReadDataCallback -= value; }
        }

        public event ReadUHFDataCompleteDelegate ReadUHFDataCompleteEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myReadDataCompleteCallback += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myReadDataCompleteCallback -= value; }
        }

        /// <summary>
        /// Last tag seen during a continuous scan read.
        /// </summary>
        private TagData[] LastScan { get; set; }

        /// <summary>
        /// Tags read during a continuous scan.
        /// </summary>
        public List<TagDataHolder> Scans { get; set; }

        /// <summary>
        /// RFIDInterface object instance.
        /// </summary>
        private RFID.RFIDInterfaceU Reader { get; set; }

        /// <summary>
        /// Memory Bank being requested during read.
        /// </summary>
        private MEMORY_BANK Bank { get; set; }

        /// <summary>
        /// Memory bank being presented to the user
        /// </summary>
        public string Mode { get; set; }

        /// <summary>
        /// Create a new thread reading object
        /// </summary>
        /// <param name="aInterface">RFIDInterface implementation</param>
        /// <param name="aSettings">Settings to use</param>
        /// <param name="aBank">Memory Bank to read</param>
        public ReadThreadU( RFID.RFIDInterface aInterface, Config aSettings, int aBank ) : base( aInterface, aSettings )
        {
            this.Scans = new List<TagDataHolder>( );
            this.LastScan = null;
            this.Reader = ( RFID.RFIDInterfaceU )aInterface;
            this.Bank = ( MEMORY_BANK )aBank;
            this.Mode = "TID";
        }

        /// <summary>
        /// Starts the continuous tag read.
        /// </summary>
        public override bool StartReading()
        {
            bool rsVal = false;

            // While a thread exists, a second call does nothing and returns false.
            if (mThread == null)
            {
                mContinue = true;

                Reader.Reader.Events.AttachTagDataWithReadEvent = true;

                // The polling thread starts before the inventory does, so early polls may return
                // nothing.
                mThread = new Thread(continuousRead);
                mThread.Start();

                Reader.StartScanTags();

                rsVal = true;
            }

            return rsVal;
        }

        private void Events_ReadNotify(object sender, Symbol.RFID3.Events.ReadEventArgs e)
        {
            Symbol.RFID3.Events.ReadEventData readEventData = e.ReadEventData;

            MEMORY_BANK memBank = readEventData.TagData.MemoryBank;
        }

        /// <summary>
        /// Do all the work of continuous read
        /// </summary>
        protected override void continuousRead()
        {
            bool lComplete = true;
            try
            {
                int noscans = 0;
                this.Scans = new List<TagDataHolder>( );

                // The reader's tag capacity caps each poll. A non-positive value falls back to
                // DefaultReadTagsCount.
                int maxAvail = ( int )Reader.Reader.Config.GetTagStorageSettings().MaxTagCount;
                if ((maxAvail <= 0) || (maxAvail > uint.MaxValue)) // sanity check received value to ensure we got reasonable response
                    maxAvail = this.Reader.Reader.Config.DefaultReadTagsCount;

                while (mContinue)
                {
                    TagData[] tagInfoList = Reader.Reader.Actions.GetReadTags(maxAvail);

                    if (tagInfoList != null && tagInfoList.Length > 0)
                    {
                        foreach (TagData lTag in tagInfoList)
                        {
                            // look up tagId in list
                            TagDataHolder t = this.Scans.Find(x => x.TagData.TagID == lTag.TagID);

                            if (t == null)       // unknown tag id
                            {
                                // add tag to list
                                t = new TagDataHolder(lTag, this.Mode);
                                Scans.Add(t);
                            }
                            else                // known tag id, increment the count
                                t.Count += 1;

                            // gateway to where you can add a listener for tag info.
                            MEMORY_BANK bank = lTag.MemoryBank; 
                            String sData = lTag.MemoryBankData;
                            SeenTime sTime = lTag.SeenTime;
                        }
                    }


                    // call back with the list of tags
                    if (this.Scans.Count > 0 && myReadDataCallback != null)
                    {
                        // The callback runs on the polling thread and receives the live list,
                        // which this thread keeps changing after the call returns.
                        myReadDataCallback(this.Scans);
                    }

                    noscans++;

                    // check for no reads after some time 
                    if (Scans.Count == 0 && noscans > 100)
                        mContinue = false;
                    else if (Scans.Count > 0)
                        noscans = 0;


                    Thread.Sleep(500);
                }
            }
            catch (Exception)
            {
                // A failed poll ends the scan, and completion reports it as not complete.
                lComplete = false;
            }
            finally
            {
                // Inventory is stopped even when polling throws.
                Reader.StopScanTags();
            }

            // Disconnects before mThread is cleared and completion is reported, so the completion
            // callback sees a closed reader.
            mInterface.CloseReader();

            // complete with thread
            mThread = null;

            if (myReadDataCompleteCallback != null)
            {
                myReadDataCompleteCallback(lComplete);
            }
        }

        /// <summary>
        /// Read tag information
        /// </summary>
        /// <param name="aTagId">Tag to read</param>
        /// <param name="aMaxAvail">Maximum data to read</param>
        /// <returns></returns>
        private TagData readTagInfo(string aTagId, int aMaxAvail)
        {
            // Retries with two fewer bytes after each OperationFailureException, always from
            // offset 0 of Bank.
            TagData tagData = null;
            uint numberToRead = (uint)aMaxAvail;

            while (tagData == null && numberToRead != 0)
            {
                try
                {
                    Symbol.RFID3.TagAccess.ReadAccessParams readAccessParams = new Symbol.RFID3.TagAccess.ReadAccessParams();
                    readAccessParams.AccessPassword = 0;
                    readAccessParams.ByteCount = numberToRead;
                    readAccessParams.MemoryBank = Bank;
                    readAccessParams.ByteOffset = 0;
                    Symbol.RFID3.AntennaInfo info = new Symbol.RFID3.AntennaInfo();
                    info.AntennaID = new ushort[] { 1 };

                    tagData = Reader.Reader.Actions.TagAccess.ReadWait(aTagId, readAccessParams, null);
                }
                catch (OperationFailureException)
                {
                    numberToRead = numberToRead - 2;
                }
            }

            return tagData;
        }
    }
}
