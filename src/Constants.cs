/// <summary>
/// Holds string keys, default values and one fixed table used for stored preferences, remote config
/// parameters and group setup. AB_GROUP_KEY, DEV_MODE_NO_ADS_KEY and PrefKeys name locally stored
/// entries. FirebaseKeys holds remote config parameter names, fallback values for some of them, and
/// the product, machine, factory and line strings those parameters can carry. GROUP_CONFIG pairs a
/// product and a machine, and sometimes a factory, at each index, with flags for gathering and
/// unlocked factories. Every member is a compile-time constant except the readonly array, whose
/// elements can still be replaced.
/// </summary>
public static class Constants {
	/// <summary>
	/// DeveloperPanelHandler writes this same string as a literal with PlayerPrefs.SetInt, storing
	/// its dropdown choice plus 57, so the two must be changed together.
	/// </summary>
	public const string AB_GROUP_KEY = "DevModeGroupKey";

	/// <summary>
	/// DeveloperPanelHandler also writes this string as a literal, storing 1 or 0 from its no-ads
	/// toggle.
	/// </summary>
	public const string DEV_MODE_NO_ADS_KEY = "DevModeNoAdsKey";

	public const string PURCHASE_REMOVE_ADS_KEY = "removeads";

	public static class PrefKeys {
		public const string LastIntersShowedTimeKey = "LastIntersShowedTime";
	}

	public static class FirebaseKeys {
		/// <summary>
		/// The names in this group are parameter names only; their fallback values are the
		/// *_DEFAULT constants further down, where one exists.
		/// </summary>
		public const string GROUP_KEY = "group_id";

		public const string PRODUCT_KEY = "product_type";

		public const string MACHINE_UPGRADE_KEY = "machine_type";

		public const string LEVEL_KEY = "level_progression";

		public const string LINE_KEY = "product_line";

		public const string ADS_INTERVAL_KEY = "ads_interval";

		public const string BANNER_KEY = "show_banner";

		/// <summary>
		/// GROUP_CONFIG repeats the product, machine and factory strings as literals instead of
		/// referring to these constants, so changing a value here does not change the table.
		/// </summary>
		public const string PRODUCT_1 = "product_1";

		public const string PRODUCT_2 = "product_2";

		public const string PRODUCT_3 = "product_3";

		public const string PRODUCT_4 = "product_4";

		public const string MACHINE_1A = "machine_1a";

		public const string MACHINE_1B = "machine_1b";

		public const string MACHINE_2A = "machine_2a";

		public const string MACHINE_2B = "machine_2b";

		public const string MACHINE_3B = "machine_3b";

		public const string FACTORY_2A = "factory_2a";

		public const string FACTORY_2B = "factory_2b";

		public const string FACTORY_4A = "factory_4a";

		public const string FACTORY_4B = "factory_4b";

		public const string FACTORY_5A = "factory_5a";

		public const string LINE_1 = "line_1";

		public const string OFFLINE_EARNINGS_MAX_SECONDS = "offline_earnings_max_seconds";

		public const string OFFLINE_EARNINGS_MULTIPLIER = "offline_earnings_multiplier";

		/// <summary>
		/// Each default is typed to match its parameter: int for the ads interval, group and banner
		/// flag, double for the earnings multiplier.
		/// </summary>
		public const int ADS_DEFAULT = 100;

		/// <summary>
		/// 61 lies within GROUP_CONFIG's index range of 0 to 64, and entry 61 there is product_2
		/// with machine_1b and factory_2b.
		/// </summary>
		public const int GROUP_DEFAULT = 61;

		public const int BANNER_DEFAULT = 0;

		/// <summary>
		/// A multiplier of 1.0 leaves any value it scales unchanged.
		/// </summary>
		public const double OFFLINE_EARNINGS_MULTIPLIER_DEFAULT = 1.0;

		/// <summary>
		/// 1200 seconds is 20 minutes; this pairs with the OFFLINE_EARNINGS_MAX_SECONDS parameter.
		/// </summary>
		public const int OFFLINE_EARNINGS_MAX_SECONDS_DEFAULT = 1200;

		/// <summary>
		/// The declared size of 65 must equal the number of initializers, so adding or removing an
		/// entry also means changing this count, or compilation fails. readonly stops the field
		/// from being reassigned, but its elements can still be replaced.
		/// </summary>
		public static readonly ConfigDetails[] GROUP_CONFIG = new ConfigDetails[65]
		{
			new ConfigDetails
			{
				// Entries 0 to 57 all use product_1 and vary only the machine and IsGather.
				// Entries 58 and 59 switch to product_2 and product_3, entries 60 to 64 add a
				// FactoryKey, and only 63 and 64 set IsFactoriesUnlocked. IsGather is true on
				// entries 39, 41, 43, 45, 47 and 49 to 51. Fields that are left unset keep their
				// type defaults.
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1a"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b",
				IsGather = true
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_1",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_2",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_3",
				MachineKey = "machine_1b"
			},
			new ConfigDetails
			{
				ProductKey = "product_4",
				MachineKey = "machine_1b",
				FactoryKey = "factory_4a"
			},
			new ConfigDetails
			{
				ProductKey = "product_2",
				MachineKey = "machine_1b",
				FactoryKey = "factory_2b"
			},
			new ConfigDetails
			{
				ProductKey = "product_4",
				MachineKey = "machine_1b",
				FactoryKey = "factory_4b"
			},
			new ConfigDetails
			{
				ProductKey = "product_2",
				MachineKey = "machine_1b",
				FactoryKey = "factory_5a",
				IsFactoriesUnlocked = true
			},
			new ConfigDetails
			{
				ProductKey = "product_4",
				MachineKey = "machine_1b",
				FactoryKey = "factory_5a",
				IsFactoriesUnlocked = true
			}
		};
	}
}
