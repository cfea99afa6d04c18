namespace RalviNia
{
    /// <summary>
    /// The unit the user works in, stored in the registry as its integer value. The callers name
    /// the same three units in several ways, so those names share a value: metric (0, the default
    /// when nothing is stored); inches with areas priced by the square yard; inches with areas
    /// priced by the square foot.
    /// </summary>
    public enum UnitTypes
    {
        Metric = 0,
        Millimeters = Metric,
        Millimeter = Metric,
        Meters = Metric,
        eMeters = Metric,

        Yards = 1,
        Inches = Yards,
        FeetInch = Yards,
        eYards = Yards,

        Feet = 2,
        FractialInches = Feet,
        FeetDecimal = Feet,
        eFeet = Feet
    }
}
