using System.Reflection;

namespace Hart.TalbeRa {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Hart.TalbeRa.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   операций поиска ресурсов с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Spool Fill.
        /// </summary>
        internal static string ActuatorFill {
            get {
                return ResourceManager.GetString("ActuatorFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Spool Vent.
        /// </summary>
        internal static string ActuatorVent {
            get {
                return ResourceManager.GetString("ActuatorVent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Autotune function.
        /// </summary>
        internal static string AutotuneFunction {
            get {
                return ResourceManager.GetString("AutotuneFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Calibration status.
        /// </summary>
        internal static string CalibrationStatusRead {
            get {
                return ResourceManager.GetString("CalibrationStatusRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Data monitoring (read page).
        /// </summary>
        internal static string DataMonitoringRead {
            get {
                return ResourceManager.GetString("DataMonitoringRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Data monitoring (Start).
        /// </summary>
        internal static string DataMonitoringStart {
            get {
                return ResourceManager.GetString("DataMonitoringStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Device status.
        /// </summary>
        internal static string DeviceStatusRead {
            get {
                return ResourceManager.GetString("DeviceStatusRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Clear diagnostic data.
        /// </summary>
        internal static string DiagnosticDataClear {
            get {
                return ResourceManager.GetString("DiagnosticDataClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Diagnostic data.
        /// </summary>
        internal static string DiagnosticDataRead {
            get {
                return ResourceManager.GetString("DiagnosticDataRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Driving and variables.
        /// </summary>
        internal static string DrivingAndVariablesRead {
            get {
                return ResourceManager.GetString("DrivingAndVariablesRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Delete events history.
        /// </summary>
        internal static string EventHistoryClear {
            get {
                return ResourceManager.GetString("EventHistoryClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Events history.
        /// </summary>
        internal static string EventHistoryRead {
            get {
                return ResourceManager.GetString("EventHistoryRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Forced diagnostic mode.
        /// </summary>
        internal static string ForcedDiagFunction {
            get {
                return ResourceManager.GetString("ForcedDiagFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Histogram clear.
        /// </summary>
        internal static string HistogramClear {
            get {
                return ResourceManager.GetString("HistogramClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Histogram of deviation.
        /// </summary>
        internal static string HistogramPVRead {
            get {
                return ResourceManager.GetString("HistogramPVRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Histogram of temperature.
        /// </summary>
        internal static string HistogramTPRead {
            get {
                return ResourceManager.GetString("HistogramTPRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Limit Switch Levels.
        /// </summary>
        internal static string LimitSwitchLevelsRead {
            get {
                return ResourceManager.GetString("LimitSwitchLevelsRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Limit Switch Levels.
        /// </summary>
        internal static string LimitSwitchLevelsWrite {
            get {
                return ResourceManager.GetString("LimitSwitchLevelsWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Clamp Parameters.
        /// </summary>
        internal static string ReadClampParameters {
            get {
                return ResourceManager.GetString("ReadClampParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на PID Parameters.
        /// </summary>
        internal static string ReadPIDparameters {
            get {
                return ResourceManager.GetString("ReadPIDparameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Read PO.
        /// </summary>
        internal static string ReadPO {
            get {
                return ResourceManager.GetString("ReadPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Pressure Parameters.
        /// </summary>
        internal static string ReadPressParameters {
            get {
                return ResourceManager.GetString("ReadPressParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Reverse Parameters.
        /// </summary>
        internal static string ReadReversParameters {
            get {
                return ResourceManager.GetString("ReadReversParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Exit from stroke function.
        /// </summary>
        internal static string StrokeAutoFunctionExit {
            get {
                return ResourceManager.GetString("StrokeAutoFunctionExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Stroke function SPL.
        /// </summary>
        internal static string StrokeFunction {
            get {
                return ResourceManager.GetString("StrokeFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Temporary variables.
        /// </summary>
        internal static string TemporaryVariablesWrite {
            get {
                return ResourceManager.GetString("TemporaryVariablesWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Travel Limits.
        /// </summary>
        internal static string TravelLimitsRead {
            get {
                return ResourceManager.GetString("TravelLimitsRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Travel Limits.
        /// </summary>
        internal static string TravelLimitsWrite {
            get {
                return ResourceManager.GetString("TravelLimitsWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на  Exit from VENT/FILL.
        /// </summary>
        internal static string VentFillExit {
            get {
                return ResourceManager.GetString("VentFillExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Write Clamp Parameters.
        /// </summary>
        internal static string WriteClampParameters {
            get {
                return ResourceManager.GetString("WriteClampParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на PID Parameters.
        /// </summary>
        internal static string WritePIDparameters {
            get {
                return ResourceManager.GetString("WritePIDparameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Add bias.
        /// </summary>
        internal static string WritePressBias {
            get {
                return ResourceManager.GetString("WritePressBias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Write Pressure Parameters.
        /// </summary>
        internal static string WritePressParameters {
            get {
                return ResourceManager.GetString("WritePressParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Write PVmax.
        /// </summary>
        internal static string WritePVmax {
            get {
                return ResourceManager.GetString("WritePVmax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Write PVmin.
        /// </summary>
        internal static string WritePVmin {
            get {
                return ResourceManager.GetString("WritePVmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Write Reverse Parameters.
        /// </summary>
        internal static string WriteReverseParameters {
            get {
                return ResourceManager.GetString("WriteReverseParameters", resourceCulture);
            }
        }
    }
}
