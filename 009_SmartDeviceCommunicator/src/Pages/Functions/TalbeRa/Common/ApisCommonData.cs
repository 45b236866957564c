/*
 * Holds device state: the write-protect code, a pressure-sensor flag and a list of process-value
 * history records.
 */
using System;
using System.Collections.Generic;

using Hart.Universal;

using Hart.Universal.Tables;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common
{
    public class ApisCommonData
    {
        private WriteProtectCodes _writeProtected;
        private bool _pressureSensor;

        public WriteProtectCodes IsWriteProtected
        {
            get { return _writeProtected; }
            set { _writeProtected = value; }
        }
        
        public bool PressureSensor
        {
            get { return _pressureSensor; }
            set { _pressureSensor = value; }
        }

        public List<ProcessValueHistoryStruct> ProcessValueHistory = new List<ProcessValueHistoryStruct>();

        /// <summary>
        /// One history record: a timestamp, four float readings and an int verified marker, kept in
        /// ProcessValueHistory, which starts empty.
        /// </summary>
        public struct ProcessValueHistoryStruct
        {
            public DateTime DateTime;
            public float SP;
            public float PV;
            public float PP;
            public float PT;

            public int verified;
        }
    }
}
