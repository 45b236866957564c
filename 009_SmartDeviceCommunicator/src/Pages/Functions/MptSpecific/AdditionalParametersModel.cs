/*
 * The MPT additional parameters: the external cold-junction value, the bias of both channels and
 * the compensation-wire resistances (command 143 reads, 144 writes, each in the units the device
 * reported), and the first points of the input linearisation user table (command 149), which the
 * "Linearisation table" sensor type uses. A write resets the table and inserts the points in order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Hart.CommandTransaction;
using Hart.MptSpecific.Commands;
using Hart.MptSpecific.Extensions;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Extensions;
using Hart.Universal.Tables;
using SmartDeviceCommunicator.Pages.Base;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class AdditionalParametersModel : BaseModel
    {
        /// <summary>
        /// The two lists start with this many empty strings, and IsValid needs every cell to parse,
        /// so all ten points must be filled before a write.
        /// </summary>
        public const int UserTablePoints = 10;
        /// <summary>
        /// Three decimals in invariant culture; for example 21.5f is shown as "21.500".
        /// </summary>
        private const string Format = "F3";
        private readonly IModem _modem;
        private readonly Device _device;

        private Command143 _cmd143;
        private Command144 _cmd144;
        /// <summary>
        /// Empty until commands are built, so the table loop in Apply copies nothing before that.
        /// </summary>
        private Command149[] _tableCommands = new Command149[0];
        /// <summary>
        /// Celsius until a read or write reports otherwise; the write sends these units back, so
        /// values typed before any read go out as Celsius.
        /// </summary>
        private UnitCodes _externalCjcUnit = UnitCodes.Celsius;
        private UnitCodes _biasUnit = UnitCodes.Celsius;

        public event EventHandler ModelChanged;

        public AdditionalParametersModel(IModem modem, Device device)
        {
            _modem = modem;
            _device = device;
        }

        public string ExternalCjcValue { get; set; } = string.Empty;
        public string BiasChan0 { get; set; } = string.Empty;
        public string BiasChan1 { get; set; } = string.Empty;
        public string WireResComp0 { get; set; } = string.Empty;
        public string WireResComp1 { get; set; } = string.Empty;

        /// <summary>
        /// The user table points, X and Y as text.
        /// </summary>
        public List<string> UserTableX { get; } = Enumerable.Repeat(string.Empty, UserTablePoints).ToList();
        public List<string> UserTableY { get; } = Enumerable.Repeat(string.Empty, UserTablePoints).ToList();

        /// <summary>
        /// Text from [Description] or the member name, without resources.
        /// </summary>
        public string ExternalCjcUnit => _externalCjcUnit.GetDescription();
        public string BiasUnit => _biasUnit.GetDescription();

        public override IEnumerable<ICommand> GetReadCommands()
        {
            _cmd143 = new Command143(_device);
            // Kept so Apply can copy each answered point into the lists by its Index.
            _tableCommands = _device.GetReadInputTableCommands(1, UserTablePoints).ToArray();
            // Command 143 goes first, then the table reads, each wrapped as a long-frame
            // transaction for the primary master.
            return new HartCommand[] { _cmd143 }.Concat(_tableCommands)
                .Select(c => new HartLongCommandTransaction(_modem, c, AppSettings.PrimaryMaster));
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            // Parse throws on text that does not parse, so IsValid has to pass first; the units
            // are the last ones read or written, not edited.
            _cmd144 = new Command144(_device, _externalCjcUnit, Parse(ExternalCjcValue), _biasUnit,
                Parse(BiasChan0), Parse(BiasChan1), Parse(WireResComp0), Parse(WireResComp1));
            // Row i pairs UserTableX[i] with UserTableY[i], giving one point per row.
            var table = Enumerable.Range(0, UserTablePoints)
                .Select(i => new Point(Parse(UserTableX[i]), Parse(UserTableY[i]))).ToArray();
            // Replacing the stored commands makes WriteCommandsDone show the points just written.
            _tableCommands = _device.GetWriteInputTableCommands(table).ToArray();
            // Command 144, then the table reset, then the point writes, so the table is emptied
            // before the points are inserted in order.
            return new HartCommand[] { _cmd144 }.Concat(_device.GetResetInputTableCommand()).Concat(_tableCommands)
                .Select(c => new HartLongCommandTransaction(_modem, c, AppSettings.PrimaryMaster));
        }

        public override bool IsValid()
        {
            float value;
            // Uses the same text rules as Parse over the five values and all twenty table cells;
            // the parsed value is discarded.
            return new[] { ExternalCjcValue, BiasChan0, BiasChan1, WireResComp0, WireResComp1 }
                .Concat(UserTableX).Concat(UserTableY)
                .All(s => float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value));
        }

        public override void ReadCommandsDone()
        {
            // _cmd143 is set only by GetReadCommands, so this depends on those commands having
            // been built and run.
            Apply(_cmd143.ExternalCjcUnit, _cmd143.ExternalCjcValue, _cmd143.BiasUnit, _cmd143.BiasChan0, _cmd143.BiasChan1,
                _cmd143.WireResComp0, _cmd143.WireResComp1);
        }

        public override void WriteCommandsDone()
        {
            Apply(_cmd144.ExternalCjcUnit, _cmd144.ExternalCjcValue, _cmd144.BiasUnit, _cmd144.BiasChan0, _cmd144.BiasChan1,
                _cmd144.WireResComp0, _cmd144.WireResComp1);
        }

        /// <summary>
        /// Shared by read and write; it updates every value and then raises ModelChanged once.
        /// </summary>
        private void Apply(UnitCodes cjcUnit, float cjc, UnitCodes biasUnit, float bias0, float bias1, float wire0, float wire1)
        {
            _externalCjcUnit = cjcUnit;
            _biasUnit = biasUnit;
            ExternalCjcValue = cjc.ToString(Format, CultureInfo.InvariantCulture);
            BiasChan0 = bias0.ToString(Format, CultureInfo.InvariantCulture);
            BiasChan1 = bias1.ToString(Format, CultureInfo.InvariantCulture);
            WireResComp0 = wire0.ToString(Format, CultureInfo.InvariantCulture);
            WireResComp1 = wire1.ToString(Format, CultureInfo.InvariantCulture);
            // Each table command holds the point the device answered with.
            foreach (var cmd in _tableCommands)
            {
                // The command's Index is used directly as the row in both lists, so it has to lie
                // between 0 and UserTablePoints - 1.
                UserTableX[cmd.Index] = cmd.X.ToString(Format, CultureInfo.InvariantCulture);
                UserTableY[cmd.Index] = cmd.Y.ToString(Format, CultureInfo.InvariantCulture);
            }
            ModelChanged?.Invoke(this, EventArgs.Empty);
        }

        private static float Parse(string text)
        {
            // NumberStyles.Number allows a sign, a decimal point, group separators and surrounding
            // blanks but no exponent: "-12.5" gives -12.5, while "1e3" throws.
            return float.Parse(text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
