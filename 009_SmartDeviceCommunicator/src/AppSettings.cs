/*
 * Stores the app's user settings (primary/master flag, scan address range, scan-by-tag choice and
 * tag, last Bluetooth device address and name) in the Xamarin.Forms Application.Current.Properties
 * dictionary. Each value is keyed by its own property name through nameof. Getters return a
 * default when the key is absent, and setters only change the dictionary. SaveAsync writes the
 * dictionary to storage. Every member reads Application.Current, so none can be used before the
 * Application object exists.
 */
using Xamarin.Forms;

namespace SmartDeviceCommunicator
{
	public static class AppSettings
	{
        ///<summary>
        /// Primary/master by default (true)
        ///</summary>
		public static bool PrimaryMaster
		{
			get
            {
                // The key is the property name itself, so renaming the property silently changes
                // the key and old stored values are no longer found. The cast is unchecked: any
                // non-bool value stored under this key throws InvalidCastException.
                return Application.Current.Properties.ContainsKey(nameof(PrimaryMaster))
                    ? (bool)Application.Current.Properties[nameof(PrimaryMaster)]
                    : true;
			}

			// Setters only change the in-memory dictionary; a value survives a restart once
			// SaveAsync has run.
			set { Application.Current.Properties[nameof(PrimaryMaster)] = value; }
		}

        ///<summary>
        ///Device address - scan start
        ///</summary>
        public static byte ScanFrom
        {
            get
            {
                // The extra "is byte" test makes any value that is not a boxed byte fall back to 0
                // instead of failing the unboxing cast; a boxed int 5, for example, reads as 0.
                return Application.Current.Properties.ContainsKey(nameof(ScanFrom))
                    && Application.Current.Properties[nameof(ScanFrom)] is byte
                    ? (byte)Application.Current.Properties[nameof(ScanFrom)]
                    : (byte)0;
            }

            // Stores a boxed byte, which is exactly the type the getter's test accepts.
            set { Application.Current.Properties[nameof(ScanFrom)] = value; }
        }

        ///<summary>
        ///Device address - scan end
        ///</summary>
        public static byte ScanTo
        {
            get
            {
                // Same type test as ScanFrom, with a default of 15, so an unset range reads as 0
                // to 15.
                return Application.Current.Properties.ContainsKey(nameof(ScanTo))
                    && Application.Current.Properties[nameof(ScanTo)] is byte
                    ? (byte)Application.Current.Properties[nameof(ScanTo)]
                    : (byte)15;
            }

            set { Application.Current.Properties[nameof(ScanTo)] = value; }
        }

        ///<summary>
        ///Device addresses selection by tag
        ///</summary>
        public static bool ScanByTag
        {
            get
            {
                // Unlike the byte settings there is no type test here, so a stored non-bool throws
                // on the cast.
                return Application.Current.Properties.ContainsKey(nameof(ScanByTag))
                    ? (bool)Application.Current.Properties[nameof(ScanByTag)]
                    : false;
            }

            set { Application.Current.Properties[nameof(ScanByTag)] = value; }
        }

        ///<summary>
        ///Device addresses selection by tag
        ///</summary>
        public static string ScanTag
        {
            get
            {
                // If the key holds null, null is returned rather than string.Empty, because the
                // default only applies when the key is missing.
                return Application.Current.Properties.ContainsKey(nameof(ScanTag))
                    ? (string)Application.Current.Properties[nameof(ScanTag)]
                    : string.Empty;
            }

            set { Application.Current.Properties[nameof(ScanTag)] = value; }
        }

        ///<summary>
        ///Mac Address of the last connected bluetooth device
        ///</summary>
        public static string LastUsedBtDeviceAddress
        {
            get
            {
                // Empty string means no device has been stored yet; a stored null comes back as
                // null.
                return Application.Current.Properties.ContainsKey(nameof(LastUsedBtDeviceAddress))
                    ? (string)Application.Current.Properties[nameof(LastUsedBtDeviceAddress)]
                    : string.Empty;
            }

            set { Application.Current.Properties[nameof(LastUsedBtDeviceAddress)] = value; }
        }

        ///<summary>
        ///Name of the last connected bluetooth device
        ///</summary>
        public static string LastUsedBtDeviceName
        {
            get
            {
                // Same lookup as the address; the two values are separate keys and can be set
                // independently.
                return Application.Current.Properties.ContainsKey(nameof(LastUsedBtDeviceName))
                    ? (string)Application.Current.Properties[nameof(LastUsedBtDeviceName)]
                    : string.Empty;
            }

            set { Application.Current.Properties[nameof(LastUsedBtDeviceName)] = value; }
        }

        /// <summary>
        /// Persists the whole Properties dictionary, not just these keys, so await it after
        /// changing settings that must survive a restart.
        /// </summary>
        public static async System.Threading.Tasks.Task SaveAsync()
        {
            await Application.Current.SavePropertiesAsync();
        }
	}
}
