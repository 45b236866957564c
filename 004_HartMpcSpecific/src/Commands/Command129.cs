using System;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Выполняет чтение последних трим-точек
    /// </summary>
    public class Command129 : HartCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Command129" /> class.
        /// </summary>
        /// <param name="device">Device</param>
        public Command129(Device device) : base(129, device, "Read Last trim points")
        { 
        }

        #endregion


        #region Public members

        /// <summary>
        /// Sensor trim points unit
        /// </summary>
        public UnitCodes SensorTrimPointsUnit { get; private set; }

        /// <summary>
        /// Sensor lower trim point
        /// </summary>
        public Single SensorLowerTrimPoint { get; private set; }

        /// <summary>
        /// Sensor upper trim point
        /// </summary>
        public Single SensorUpperTrimPoint { get; private set; }

        /// <summary>
        /// Current loop trim points unit
        /// </summary>
        public UnitCodes CurrentTrimPointsUnit { get; private set; }

        /// <summary>
        /// Current loop lower trim point
        /// </summary>
        public Single CurrentLowerTrimPoint { get; private set; }

        /// <summary>
        /// Current loop upper trim point
        /// </summary>
        public Single CurrentUpperTrimPoint { get; private set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Resorts the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public override Boolean SetData(Byte[] data)
        {
            // Two groups of a unit byte plus two 4-byte floats, 9 bytes each, so 18 bytes minimum;
            // shorter input leaves all values unchanged.
            if (data.Length >= 18)
            {
                // Layout: sensor unit at 0, lower at 1..4, upper at 5..8; current unit at 9, lower
                // at 10..13, upper at 14..17.
                SensorTrimPointsUnit = (UnitCodes)data[0];
                SensorLowerTrimPoint = GetFloatValue(data, 1);
                SensorUpperTrimPoint = GetFloatValue(data, 5);
                CurrentTrimPointsUnit = (UnitCodes)data[9];
                CurrentLowerTrimPoint = GetFloatValue(data, 10);
                CurrentUpperTrimPoint = GetFloatValue(data, 14);

                return true;
            }

            return false;
        }

        #endregion
    }
}
