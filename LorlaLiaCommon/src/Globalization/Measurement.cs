/*
 * Describes a unit of measure by display name, base denominator, example text and unit type, and
 * holds five predefined measurements in a static list. The static instances are built once, at
 * type initialisation, from resource strings. The list and the named properties return the same
 * shared objects, and every property has a public setter, so a change made through any reference
 * shows everywhere.
 */
using System.Windows;
using System.Collections.Generic;
using RalviNia;

using LorlaLiaCommon.Measurements;
using LorlaLiaCommon.Properties;

namespace LorlaLiaCommon.Globalization
{
	public class Measurement
	{
		string name;
		long baseDenominator;
		string example;
		UnitTypes unitType;
		/// <summary>
		/// The parameterless constructor falls back to a denominator of 32 but labels the unit
		/// metric, unlike the predefined 32nds entries.
		/// </summary>
		public Measurement()
		{
            Name = Resources.Undefined;
			BaseDenominator = 32;
			Example = Resources.Undefined;
			UnitType = UnitTypes.Metric;
		}
		public Measurement(string name, long baseDenominator, string example, UnitTypes unitType)
		{
			Name = name;
			BaseDenominator = baseDenominator;
			Example = example;
			UnitType = unitType;
		}

		/// <summary>
		/// A denominator of 1 gives whole millimeters with no subdivisions, while the inch-based
		/// entries below split a unit into 32 or 64 parts.
		/// </summary>
		private static Measurement millimeters = new Measurement(Resources.Millimeters, 1, "@40m", UnitTypes.Metric);
		
        private static Measurement inchesPrecision32 = new Measurement(Resources.InchesSlashYardsPrecision + "32nds", 32, "@1 7/8", UnitTypes.Yards);
		private static Measurement inchesPrecision64 = new Measurement(Resources.InchesSlashYardsPrecision + "64th", 64, "@1 15/16", UnitTypes.Yards);

        private static Measurement feetPrecision32 = new Measurement(Resources.InchesSlashFeetPrecision + "32nds", 32, "@1 7/8", UnitTypes.Feet);
        private static Measurement feetPrecision64 = new Measurement(Resources.InchesSlashFeetPrecision + "64th", 64, "@1 15/16", UnitTypes.Feet);

        /// <summary>
        /// The feet-based entries can be reached only through this list, because no named property
        /// exposes them.
        /// </summary>
        private static List<Measurement> measurements = new List<Measurement> { millimeters, inchesPrecision32, inchesPrecision64, feetPrecision32, feetPrecision64 };

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public long BaseDenominator
		{
			get { return baseDenominator; }
			set { baseDenominator = value; }
		}

		public string Example
		{
			get { return example; }
			set { example = value; }
		}
		public UnitTypes UnitType
		{
			get { return unitType; }
			set { unitType = value; }
		}

        public static List<Measurement> Measurements
        {
            get { return measurements; }
        }
        
        public static Measurement Millimeters
        {
            get { return millimeters; }
        }
        public static Measurement InchesPrecision32
        {
            get { return inchesPrecision32; }
        }

        public static Measurement InchesPrecision64
        {
            get { return inchesPrecision64; }
        }

	}
}
