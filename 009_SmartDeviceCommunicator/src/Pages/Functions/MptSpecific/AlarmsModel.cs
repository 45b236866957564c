/*
 * The MPT analog output alarm: NAMUR mode, which current the output goes to on an alarm and the
 * custom alarm current, read with command 139 and written with command 140. The alarm mask is not
 * edited here; it is sent back as last read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Hart.CommandTransaction;
using Hart.MptSpecific;
using Hart.MptSpecific.Commands;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.Base;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class AlarmsModel : BaseModel
    {
        private const string Format = "F3";
        private readonly IModem _modem;
        private readonly Device _device;

        private Command139 _cmd139;
        private Command140 _cmd140;
        /// <summary>
        /// Last mask read or written, sent back unchanged by the write; before any read it is the
        /// default value.
        /// </summary>
        private SSModFlags _alarmMask;

        public event EventHandler ModelChanged;

        public AlarmsModel(IModem modem, Device device)
        {
            _modem = modem;
            _device = device;
        }

        public bool Namur { get; set; }

        /// <summary>
        /// Holds the alarm current without the NAMUR bit; the two are merged only when writing.
        /// </summary>
        public MyAnalogOutputMode AlarmCurrent { get; set; }

        public string CustomCurrent { get; set; } = string.Empty;

        public override IEnumerable<ICommand> GetReadCommands()
        {
            _cmd139 = new Command139(_device);
            return new ICommand[] { new HartLongCommandTransaction(_modem, _cmd139, AppSettings.PrimaryMaster) };
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            // The alarm current is cast to the device mode, and the NAMUR bit is added on top when
            // Namur is set.
            var mode = (AnalogOutputMode)AlarmCurrent;
            if (Namur)
            {
                mode |= AnalogOutputMode.NAMUR_MODE;
            }
            // float.Parse throws on text that does not parse, which IsValid checks with the same
            // rules.
            _cmd140 = new Command140(_device, mode, _alarmMask,
                float.Parse(CustomCurrent.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture));
            return new ICommand[] { new HartLongCommandTransaction(_modem, _cmd140, AppSettings.PrimaryMaster) };
        }

        public override bool IsValid()
        {
            float value;
            return float.TryParse(CustomCurrent.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        public override void ReadCommandsDone()
        {
            // _cmd139 is set only by GetReadCommands, so the read commands have to be built and
            // run first.
            Apply(_cmd139.AnalogOutputMode, _cmd139.AlarmMask, _cmd139.CustomAlarmCurrent);
        }

        public override void WriteCommandsDone()
        {
            // When the command does not report a mask or custom current, the kept mask and 0 are
            // used.
            Apply(_cmd140.AnalogOutputMode, _cmd140.AlarmMask ?? _alarmMask, _cmd140.CustomAlarmCurrent ?? 0);
        }

        private void Apply(AnalogOutputMode mode, SSModFlags alarmMask, float customCurrent)
        {
            // NAMUR is a single bit of the mode byte.
            Namur = (mode & AnalogOutputMode.NAMUR_MODE) != 0;
            // Clearing that bit leaves only the alarm current choice, so Namur and AlarmCurrent
            // are split from one byte.
            AlarmCurrent = (MyAnalogOutputMode)((byte)mode & ~(byte)AnalogOutputMode.NAMUR_MODE);
            _alarmMask = alarmMask;
            // Shown with three decimals, as in the other MPT pages.
            CustomCurrent = customCurrent.ToString(Format, CultureInfo.InvariantCulture);
            ModelChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
