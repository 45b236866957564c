using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command which allow read static data material from device
    /// </summary>
    public class Command128 : HartCommand
    {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command128" /> class.
		/// </summary>
		/// <param name="device">Device</param>
		public Command128(Device device) : base(128, device, "Read static data material")
		{
		}

		#endregion


        #region Public members

        /// <summary>
        /// Process connection material
        /// </summary>
        public ProcessConnectionType ProcessConnectionType { get; private set; }

        /// <summary>
        /// Process connection material
        /// </summary>
        public MaterialCodes ProcessConnectionMaterial { get; private set; }

        /// <summary>
        /// O-ring material
        /// </summary>
        public ORingMaterial ORingMaterial { get; private set; }

        /// <summary>
        /// Sensor filling fluid material
        /// </summary>
        public FillingFluidCodes SensorFillingFluid { get; private set; }

        /// <summary>
        /// Nominal measuring range
        /// </summary>
        public NominalMeasuringRange NominalMeasuringRange { get; private set; }

        /// <summary>
        /// Static pressure
        /// </summary>
        public StaticPressure StaticPressure { get; private set; }

        /// <summary>
        /// Diaphragm seal size
        /// </summary>
        public DiaphragmSealSize DiaphragmSealSize { get; private set; }

        /// <summary>
        /// Diaphragm seal flange type
        /// </summary>
        public FlangeType FlangeType { get; private set; }

        /// <summary>
        /// Seal diaphragm material(Wetted part)
        /// </summary>
        public MaterialCodes SealDiaphragmMaterial { get; private set; }

        /// <summary>
        /// Seal contact face material(Wetted part)
        /// </summary>
        public MaterialCodes SealContactFaceMaterial { get; private set; }

        /// <summary>
        /// Seal filling fluid material(WArm part)
        /// </summary>
        public FillingFluidCodes SealFillingFluid { get; private set; }

        /// <summary>
        /// Nominal pressure
        /// </summary>
        public NominalPressure NominalPressure { get; private set; }

        /// <summary>
        /// Length of capillary H
        /// </summary>
        public LengthCapillaryCodes LengthCapillaryH { get; private set; }

        /// <summary>
        /// Length of capillary L
        /// </summary>
        public LengthCapillaryCodes LengthCapillaryL { get; private set; }

        /// <summary>
        /// Configuration of seal
        /// </summary>
        public ConfigurationOfSeal ConfigurationOfSeal { get; private set; }

        #endregion


        #region Overrides

        /// <summary>
        /// Set data from device
        /// </summary>
        /// <param name="data">data from device</param>
        /// <returns>operation status</returns>
        public override bool SetData(byte[] data)
        {
			// A reply shorter than 16 bytes is rejected and the properties keep their earlier
			// values.
			if (data.Length >= 16)
			{
				// Inside this branch data is at least 16 bytes long, so each fallback to 250 is
				// never taken and every field comes straight from its byte 0..14; byte 15 is not
				// read.
				ProcessConnectionType = (ProcessConnectionType)(data.Length == 0 ? 250 : data[0]);
				ProcessConnectionMaterial = (MaterialCodes)(data.Length <= 1 ? 250 : data[1]);
				ORingMaterial = (ORingMaterial)(data.Length <= 2 ? 250 : data[2]);
				SensorFillingFluid = (FillingFluidCodes)(data.Length <= 3 ? 250 : data[3]);
				NominalMeasuringRange = (NominalMeasuringRange)(data.Length <= 4 ? 250 : data[4]);
				StaticPressure = (StaticPressure)(data.Length <= 5 ? 250 : data[5]);
				DiaphragmSealSize = (DiaphragmSealSize)(data.Length <= 6 ? 250 : data[6]);
				FlangeType = (FlangeType)(data.Length <= 7 ? 250 : data[7]);
				SealDiaphragmMaterial = (MaterialCodes)(data.Length <= 8 ? 250 : data[8]);
				SealContactFaceMaterial = (MaterialCodes)(data.Length <= 9 ? 250 : data[9]);
				SealFillingFluid = (FillingFluidCodes)(data.Length <= 10 ? 250 : data[10]);
				NominalPressure = (NominalPressure)(data.Length <= 11 ? 250 : data[11]);
				LengthCapillaryH = (LengthCapillaryCodes)(data.Length <= 12 ? 250 : data[12]);
				LengthCapillaryL = (LengthCapillaryCodes)(data.Length <= 13 ? 250 : data[13]);
				ConfigurationOfSeal = (ConfigurationOfSeal)(data.Length <= 14 ? 250 : data[14]);

                return true;
            }

            return false;
        }

        #endregion
    }
}
