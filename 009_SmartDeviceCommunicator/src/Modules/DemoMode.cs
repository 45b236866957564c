/*
 * Builds a simulated HART modem so the app can run without hardware. The Modem getter creates the
 * fake devices on first access, stores the result in _modem and returns that same instance on
 * every later access. Each simulated device starts as a universal DeviceStub with fixed identity
 * fields and lambdas that produce a reading on demand. Manufacturer-specific stubs are built over
 * that stub's Device and grouped with it in a DeviceStubComposite, and the composites are handed
 * to Modem, which is wrapped in DelayedModem.
 */
using Hart.CommandTransaction;
using Hart.MpcSpecific.Mocks;
using Hart.MptSpecific.Mocks;
using Hart.Universal.Mocks;

using DeviceStub = Hart.Universal.Mocks.DeviceStub;


namespace SmartDeviceCommunicator.Modules
{
    public static class DemoMode
    {
        /// <summary>
        /// Holds the built modem; it is null only until the first Modem access.
        /// </summary>
        private static IModem _modem;
        public static bool Enabled { get; set; }

        /// <summary>
        /// Triangle wave: each Value() call moves one step up or down and returns the result
        /// clamped to [min, max]. With min 0, max 100, step 2 and offset 0, the calls return 2, 4,
        /// … 100, 100, 100, 98, … 0, 0, 0, 2, because the internal value overshoots to 102 or -2 to
        /// flip direction and the clamp hides the overshoot. The offset is the internal start
        /// value, so an offset of -10 makes the first five calls return 0 (from -8 up to 0) before
        /// the rise shows.
        /// </summary>
        private class TriangleSignal
        {
           
            private bool FallDir = false;
            private float _value;
            /// <summary>
            /// _value may pass a bound by one step; out_value is the clamped copy that callers see.
            /// </summary>
            private float out_value;
            private float _min;
            private float _max;
            private float _step;
            public TriangleSignal(float Min,float Max,float Step,float Offset)
            {
                _min = Min;
                _max = Max;
                _value = Offset;
                _step = Step;

            }
            public float Value()
            {
                if (!FallDir)
                {
                    _value += _step;
                    // The direction flips only once the value is strictly above max, so reaching
                    // exactly max keeps it rising for one more step.
                    if (_value > _max)
                        this.FallDir = true;
                }
                else
                {
                    _value -= _step;
                    if (_value < _min)
                        this.FallDir = false;

                }
                out_value = _value;
                if (out_value < _min)
                    out_value = _min;
                if (out_value > _max)
                    out_value = _max;
                return out_value;

            }

        }

        public static IModem Modem
        {
            get
            {
                if (_modem != null)
                {
                    return _modem;
                }
                // One Random instance feeds every reading lambda below.
                System.Random random = new System.Random();
                // Both signals run from 0 to 100 in steps of 2; the second starts at -10, so it
                // trails the first by five calls.
                TriangleSignal PvDemoValue = new TriangleSignal(0.0f,100.0f,2.0f,0.0f);
                TriangleSignal SvDemoValue = new TriangleSignal(0.0f, 100.0f, 2.0f, -10.0f);
                

                // Each lambda draws a new value when invoked, and Next's upper bound is exclusive.
                // Pv therefore gives 0.00 to 99.99, Sv, Tv and Fv give 15.00 to 34.99, and Current
                // gives 3.90 to 20.99.
                var deviceStub1 = new DeviceStub
                {
                    ManufacturerId = 188,
                    DeviceType = 123,
                    DeviceId = 123456,
                    PollAddress = 1,
                    Tag = "DEMO1",
                    Descriptor = "DEMO1",
                    Pv = () => (float)random.Next(0, 10000) / 100, PvUnit = Hart.Universal.Tables.UnitCodes.kPa,
                    Sv = () => (float)random.Next(1500,3500)/100, SvUnit = Hart.Universal.Tables.UnitCodes.Celsius, 
                    Tv = () => (float)random.Next(1500, 3500) / 100, TvUnit = Hart.Universal.Tables.UnitCodes.Celsius, 
                    Fv = () => (float)random.Next(1500, 3500) / 100, FvUnit = Hart.Universal.Tables.UnitCodes.Celsius, 
                    Current = () => (float)random.Next(390, 2100) / 100, 
                    Por = () => (float)random.Next(0, 10000) / 100,
                    LowerSensorLimit = -1.0f,
                    UpperSensorLimit = 101.0f, 
                    UpperRangeValue = 100.0f, 
                    Damping = 0.3f};

                // Takes deviceStub1.Device, the same object given to the other stubs of this
                // simulated device.
                var deviceStub1Brasatra = new Hart.DalnoRix.Mocks.DeviceStub(deviceStub1.Device)
                {
                    MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXXXX_
                };

                var deviceStub1Specific = new Hart.MpcSpecific.Mocks.DeviceStub(deviceStub1.Device)
                {
                    LongTag = "Fake APC Transducer"
                };

                // Groups the universal stub with its specific stubs as one simulated device for
                // the modem.
                var stubComposite1 = new DeviceStubComposite(deviceStub1, deviceStub1Brasatra, deviceStub1Specific);


                // Follows the first device's pattern but uses DeviceType 122, poll address 3 and
                // Pv in degrees Celsius. Its specific stub comes from the MptSpecific mocks and
                // sets no extra fields.
                var deviceStub3 = new DeviceStub
                {
                    ManufacturerId = 188,
                    DeviceType = 122,
                    DeviceId = 345678,
                    PollAddress = 3,
                    Tag = "DEMO3",
                    Descriptor = "DEMO3",
                    Pv = () => (float)random.Next(0, 10000) / 100, PvUnit = Hart.Universal.Tables.UnitCodes.Celsius,
                    Sv = () => (float)random.Next(1500, 3500) / 100, SvUnit = Hart.Universal.Tables.UnitCodes.Celsius,
                    Tv = () => (float)random.Next(1500, 3500) / 100, TvUnit = Hart.Universal.Tables.UnitCodes.Celsius,
                    Fv = () => (float)random.Next(1500, 3500) / 100, FvUnit = Hart.Universal.Tables.UnitCodes.Celsius,
                    Current = () => (float)random.Next(390, 2100) / 100,
                    Por = () => (float)random.Next(0, 10000) / 100,
                    LowerSensorLimit = -1.0f,
                    UpperSensorLimit = 101.0f,
                    UpperRangeValue = 100.0f,
                    Damping = 0.3f
                };
                var deviceStub1Brasatra3 = new Hart.DalnoRix.Mocks.DeviceStub(deviceStub3.Device)
                {
                    MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXXXX_
                };
                var deviceStub1Specific3 = new Hart.MptSpecific.Mocks.DeviceStub(deviceStub3.Device);
                var stubComposite3 = new DeviceStubComposite(deviceStub3, deviceStub1Brasatra3, deviceStub1Specific3);

                // Unlike the others, this stub also sets the four device-variable assignments from
                // the Msp1Specific codes.
                var deviceStub2 = new DeviceStub
                {
                    ManufacturerId = 188,
                    DeviceType = 115,
                    DeviceId = 234567,
                    PollAddress = 2,
                    Tag = "DEMO2",
                    Descriptor = "DEMO2",
                    Pv = () => (float)random.Next(0, 10000) / 100, PvUnit = Hart.Universal.Tables.UnitCodes.kPa,
                    Sv = () => (float)random.Next(1500, 3500) / 100, SvUnit = Hart.Universal.Tables.UnitCodes.Celsius,
                    Tv = () => (float)random.Next(1500, 3500) / 100, TvUnit = Hart.Universal.Tables.UnitCodes.Celsius, 
                    Fv = () => (float)random.Next(1500, 3500) / 100, FvUnit = Hart.Universal.Tables.UnitCodes.Celsius,
                    Current = () => (float)random.Next(390, 2100) / 100,
                    Por = () => (float)random.Next(0, 10000) / 100,
                    LowerSensorLimit =  -1.0f,
                    UpperSensorLimit =  101.0f, 
                    UpperRangeValue =  100.0f, 
                    Damping = 0.3f,
                    PrimaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.CisnienieRoznicowe,
                    SecondaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.TemperaturaCzujnikaPt1,
                    TertiaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.TemperaturaCpuPt1,
                    QuaternaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.TemperaturaHuba
                };

                var deviceStub2Brasatra = new Hart.DalnoRix.Mocks.DeviceStub(deviceStub2.Device)
                {
                    MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXXXX_
                };

                var deviceStub2Msp1 = new Hart.Msp1Specific.Mocks.DeviceStub(deviceStub2.Device)
                {
                    LongTag = "Fake MSP Transducer"
                };

                var deviceStubMpc = new Hart.MpcSpecific.Mocks.DeviceStub(deviceStub2.Device);
                

                // Four stubs share this device's Device: the universal one, Msp1, the LCD-display
                // one and Mpc.
                var stubComposite2 = new DeviceStubComposite(deviceStub2, deviceStub2Msp1, deviceStub2Brasatra, deviceStubMpc);


                // Pv and Sv come from the triangle signals instead of random draws. Pv follows
                // SvDemoValue, the trailing signal, and Sv follows PvDemoValue. Fv is a random
                // integer from 0 to 799999 converted to float.
                var DeviceStub6 = new DeviceStub
                {
                    ManufacturerId = 188,
                    DeviceType = 31,
                    DeviceId = 456789,
                    PollAddress = 4,
                    Tag = "DEMO3",
                    Descriptor = "DEMO3",
                    Pv = SvDemoValue.Value,
                    Sv = PvDemoValue.Value, 
                    Tv = () => (float)random.Next(1500, 3500) / 100,
                    Fv = () => random.Next(0, 800000),
                    Current = () => (float)random.Next(390, 2100) / 100
                };


                var stubComposite5 = new DeviceStubComposite(DeviceStub6);
                
                // The modem is built from the three composites and wrapped in DelayedModem with
                // the value 300. The result is cached before it is returned.
                _modem = new DelayedModem(new Modem(stubComposite1, stubComposite3, stubComposite2), 300);
                return _modem;

            }
        }
    }
}
