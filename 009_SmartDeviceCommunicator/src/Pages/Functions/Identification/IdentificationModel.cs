/*
 * Holds the identification settings of one HART device for viewing and editing. Read-only
 * information fields are filled from the Device object. Editable fields are strings that are
 * validated on every set: each setter stores the text, updates its Valid flag (raising
 * ValidationChanged) and then raises ModelChanged. GetReadCommands must run before
 * GetWriteCommands, because the tag and descriptor write reuses the date read by command 13. When
 * the transactions finish, ReadCommandsDone and WriteCommandsDone copy the command results back
 * through the same setters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Tables;
using SmartDeviceCommunicator.Pages.Base;
using SmartDeviceCommunicator.Pages.SelectDevice;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class IdentificationModel : BaseModel
    {
        #region Private fields

        /// <summary>
        /// The device these commands address; its fields also feed FillParameters.
        /// </summary>
        private readonly Device _device;
        private readonly IModem _modem;

        /// <summary>
        /// Command objects are kept after their transactions are built so the Done methods can read
        /// the results. Each one is created anew on every GetReadCommands or GetWriteCommands call.
        /// </summary>
        private Command0 _cmd0;
        private Command6 _cmd6;
        private Command12 _cmd12;
        private Command13 _cmd13;
        private Command14 _cmd14;
        private Command16 _cmd16;
        private Command17 _cmd17;
        private Command18 _cmd18;
        private Command19 _cmd19;
        private Command49 _cmd49;
        private Command59 _cmd59;

        #endregion

        #region Public events

        /// <summary>
        /// ModelChanged fires after any editable field is set. ValidationChanged fires every time a
        /// validity flag is assigned, even when the value is unchanged.
        /// </summary>
        public event EventHandler ModelChanged;
        public event EventHandler ValidationChanged;

        #endregion

        #region Public properties

        public string Manufacturer { get; set; }
        public string DeviceType { get; set; }
        public string DeviceId { get; set; }
        public string SoftwareRevision { get; set; }
        public string HardwareRevision { get; set; }
        public string UniversalCommandRevision { get; set; }
        public string TransmitterSpecRevision { get; set; }

        private bool _addressValid;
        private string _address;

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                byte result;

                // The poll address must parse as a byte and be at most 15. "7" is valid, "16"
                // parses but fails the range, and "300" or "" fails TryParse.
                if (byte.TryParse(value, out result))
                {
                    if (result <= 15)
                    {
                        AddressValid = true;
                    }
                    else
                    {
                        AddressValid = false;
                    }
                }
                else
                {
                    AddressValid = false;
                }
                OnModelChanged();
            }
        }

        public bool AddressValid
        {
            get { return _addressValid; }
            set
            {
                _addressValid = value;
                OnValidationChanged();
            }
        }

        private string _finalAssemblyNumber;
        private bool _finalAssemblyNumberValid;

        public string FinalAssemblyNumber
        {
            get { return _finalAssemblyNumber; }
            set
            {
                _finalAssemblyNumber = value;
                uint result;

                // 16777216 is 2^24, so valid numbers fit in 24 bits: "16777215" passes and
                // "16777216" fails. Negative or non-numeric text fails TryParse.
                FinalAssemblyNumberValid = uint.TryParse(value, out result) && result < 16777216;
                OnModelChanged();
            }
        }

        public bool FinalAssemblyNumberValid
        {
            get { return _finalAssemblyNumberValid; }
            set
            {
                _finalAssemblyNumberValid = value;
                OnValidationChanged();
            }
        }

        private string _sensorSerialNumber;
        private bool _sensorSerialNumberValid;

        public string SensorSerialNumber
        {
            get { return _sensorSerialNumber; }
            set
            {
                _sensorSerialNumber = value;
                uint result;
                SensorSerialNumberValid = uint.TryParse(value, out result) && result < 16777216;
                OnModelChanged();
            }
        }

        public bool SensorSerialNumberValid
        {
            get { return _sensorSerialNumberValid; }
            set
            {
                _sensorSerialNumberValid = value;
                OnValidationChanged();
            }
        }

        private string _numberOfPreambles;
        private bool _numberOfPreamblesValid;

        public string NumberOfPreambles
        {
            get { return _numberOfPreambles; }
            set
            {
                _numberOfPreambles = value;
                byte result;
                // The preamble count must parse as a byte and be at most 20, so "5" passes and
                // "21" fails.
                NumberOfPreamblesValid = byte.TryParse(value, out result) && result <= 20;
                OnModelChanged();
            }
        }

        public bool NumberOfPreamblesValid
        {
            get { return _numberOfPreamblesValid; }
            set
            {
                _numberOfPreamblesValid = value;
                OnValidationChanged();
            }
        }

        private string _tag;
        private bool _tagValid;

        public string Tag
        {
            get { return _tag; }
            set
            {
                _tag = value;
                // Only the characters are checked here, not the length.
                TagValid = CheckSignsInWordAreValid(_tag);
                OnModelChanged();
            }
        }

        public bool TagValid
        {
            get { return _tagValid; }
            set
            {
                _tagValid = value;
                OnValidationChanged();
            }
        }

        private string _descriptor;
        private bool _descriptorValid;

        public string Descriptor
        {
            get { return _descriptor; }
            set
            {
                _descriptor = value;
                DescriptorValid = CheckSignsInWordAreValid(_descriptor);
                OnModelChanged();
            }
        }

        public bool DescriptorValid
        {
            get { return _descriptorValid; }
            set
            {
                _descriptorValid = value;
                OnValidationChanged();
            }
        }

        private string _message;
        private bool _messageValid;

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                MessageValid = CheckSignsInWordAreValid(_message);
                OnModelChanged();
            }
        }

        public bool MessageValid
        {
            get { return _messageValid; }
            set
            {
                _messageValid = value;
                OnValidationChanged();
            }
        }

        private static bool CheckSignsInWordAreValid(string word)
        {
            // Valid when no character is above 127, meaning the text is plain ASCII. An empty
            // string passes, and a null word throws from ToCharArray.
            return !word.ToCharArray().ToList().Any(ch => ch > 127);
        }

        #endregion

        #region Public methods

        public override IEnumerable<ICommand> GetReadCommands()
        {
            _cmd0 = new Command0(_device);
            _cmd12 = new Command12(_device);
            _cmd13 = new Command13(_device);
            _cmd14 = new Command14(_device);
            _cmd16 = new Command16(_device);
            // The five read commands are wrapped in long-frame transactions addressed as primary
            // master, in this order; ReadCommandsDone reads their results later.
            return new HartCommand[] { _cmd0, _cmd12, _cmd13, _cmd14, _cmd16 }.Select(
                                c => new HartLongCommandTransaction(_modem, c, AppSettings.PrimaryMaster));
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            // The Parse calls below throw on text that fails to parse, so this needs the fields to
            // pass IsValid first.
            var pollAddress = byte.Parse(Address);
            // Loop current mode stays enabled only at poll address 0; any other address disables
            // it.
            var lcmCode = pollAddress == 0
                ? LoopCurrentModeCodes.Enabled
                : LoopCurrentModeCodes.Disabled;
            _cmd6 = new Command6(_device, pollAddress, lcmCode);
            _cmd17 = new Command17(_device, Message);
            _cmd19 = new Command19(_device, uint.Parse(FinalAssemblyNumber));
            _cmd49 = new Command49(_device, uint.Parse(SensorSerialNumber));
            _cmd59 = new Command59(_device, byte.Parse(NumberOfPreambles));
            // Tag and descriptor are written together with the date already read by command 13, so
            // that date value is sent back unchanged.
            _cmd18 = new Command18(_device, Tag, Descriptor, _cmd13.Date);


            // Command 49 (sensor serial number) is sent only when IsMpt is true. It is still
            // created either way, so WriteCommandsDone can read it.
            return (_device.IsMpt()
                ? new HartCommand[] { _cmd6, _cmd17, _cmd18, _cmd19, _cmd49, _cmd59 }
                : new HartCommand[] { _cmd6, _cmd17, _cmd18, _cmd19, _cmd59 })
                .Select(c => new HartLongCommandTransaction(_modem, c, AppSettings.PrimaryMaster));
        }

        public override bool IsValid()
        {
            // All seven flags must hold. A flag never assigned keeps the default false, so Tag,
            // Descriptor, Message and the serial numbers fail until ReadCommandsDone sets them.
            return AddressValid && DescriptorValid && FinalAssemblyNumberValid && MessageValid &&
                   NumberOfPreamblesValid && SensorSerialNumberValid && TagValid;
        }

        public override void WriteCommandsDone()
        {
            // Writing back through the property setters re-runs validation and raises the change
            // events for each field.
            Address = _cmd6.PollAddress.ToString();
            FinalAssemblyNumber = _cmd19.FinalAssemblyNumber.ToString();
            SensorSerialNumber = _cmd49.SensorSerialNumber.ToString();
            NumberOfPreambles = _cmd59.NumberOfResponsePreambles.ToString();
            Message = _cmd17.Message;
            Tag = _cmd18.Tag;
            Descriptor = _cmd18.Descriptor;
        }

        public override void ReadCommandsDone()
        {
            // FillParameters runs again so the information fields, address and preambles reflect
            // the device object after the read.
            FillParameters();
            SensorSerialNumber = _cmd14.SensorSerialNumber.ToString(CultureInfo.InvariantCulture);
            SensorSerialNumber = _cmd14.SensorSerialNumber.ToString();
            FinalAssemblyNumber = _cmd16.FinalAssemblyNumber.ToString();
            Message = _cmd12.Message;
            Descriptor = _cmd13.Descriptor;
            Tag = _cmd13.Tag;
        }

        #endregion

        #region Protected methods

        protected virtual void OnModelChanged()
        {
            ModelChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnValidationChanged()
        {
            ValidationChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private methods

        private void FillParameters()
        {
            Manufacturer = ManufacturerNames.GetName(_device.ManufacturerId);
            DeviceType = DeviceTypeNames.GetName(_device.ManufacturerId, _device.DeviceType,
                  _device.HardwareRevisionLevel);
            DeviceId = _device.DeviceId.ToString();
            SoftwareRevision = _device.SoftwareRevisionLevel.ToString();
            HardwareRevision = $"{_device.HardwareRevisionLevel >> 3}.{_device.HardwareRevisionLevel & 3}";
            UniversalCommandRevision = _device.UniversalCommandRevision.ToString();
            TransmitterSpecRevision = _device.TransmitterSpecificCmdRevision.ToString();
            Address = _device.PollAddress.ToString(CultureInfo.InvariantCulture);
            // Response preambles are preferred; when that value is 0, the device's general
            // preamble count is shown instead.
            NumberOfPreambles = (_device.ResponsePreambles != 0 ? _device.ResponsePreambles : _device.Preambles).ToString();
        }

        #endregion

        #region Public constructors

        public IdentificationModel(IModem modem, Device device)
        {
            _modem = modem;
            _device = device;
            // Because FillParameters runs here, Address and NumberOfPreambles are validated before
            // any command has been read.
            FillParameters();
        }

        #endregion
    }
}
