/*
 * Defines a fixed catalogue of length units, each with a display name and a short caption;
 * ToString returns the caption, so lists show the symbol. Inches and Feet each appear twice with
 * the same Name and different captions, so Name alone does not identify a unit. Unit does not
 * override Equals, so units compare by reference.
 */
namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public class Unit
    {
        public static readonly Unit Centimetres = new Unit("Centimetres", "cm");
        public static readonly Unit Millimetres = new Unit("Millimetres", "mm");
        public static readonly Unit Micrometres = new Unit("Micrometres", "µm");
        public static readonly Unit Nanometres = new Unit("Nanometres", "nm");
        public static readonly Unit Picometres = new Unit("Picometres", "pm");
        public static readonly Unit Femtometres = new Unit("Femtoometres", "fm");
        public static readonly Unit Decimetres = new Unit("Decimetres", "dm");
        public static readonly Unit Metres = new Unit("Metres", "m");
        public static readonly Unit Kilometres = new Unit("Kilometres", "km");
        public static readonly Unit Inches1 = new Unit("Inches", "in");
        public static readonly Unit Inches2 = new Unit("Inches", "\"");
        public static readonly Unit Feet1 = new Unit("Feet", "ft");
        public static readonly Unit Feet2 = new Unit("Feet", "'");
        public static readonly Unit Points = new Unit("Points", "p");
        public static readonly Unit Yards = new Unit("Yards", "yd");
        public static readonly Unit Miles = new Unit("Miles", "mi");
        public static readonly Unit Links = new Unit("Links", "li");
        public static readonly Unit Rods = new Unit("Rods", "rd");
        public static readonly Unit Chains = new Unit("Chains", "ch");
        public static readonly Unit Furlongs = new Unit("Furlongs", "fur");
        public static readonly Unit Leagues = new Unit("Leagues", "lea");
        public static readonly Unit Fathoms = new Unit("Fathoms", "ftm");
        public static readonly Unit Cables = new Unit("Cables", "cb");

        /// <summary>
        /// Lists all 23 static units in declaration order. Static fields initialise in textual
        /// order, so this array must stay below the fields it lists, or it would hold nulls.
        /// </summary>
        public static readonly Unit[] DefaultUnits =
        {
            Centimetres,
            Millimetres,
            Micrometres,
            Nanometres,
            Picometres,
            Femtometres,
            Decimetres,
            Metres,
            Kilometres,
            Inches1,
            Inches2,
            Feet1,
            Feet2,
            Points,
            Yards,
            Miles,
            Links,
            Rods,
            Chains,
            Furlongs,
            Leagues,
            Fathoms,
            Cables
        };

        /// <summary>
        /// The constructor is public, so units outside this catalogue can exist, and they are never
        /// equal to the catalogue instances.
        /// </summary>
        public Unit(string name, string caption)
        {
            Name = name;
            Caption = caption;
        }

        public string Name { get; }
        public string Caption { get; }

        public override string ToString() => Caption;
    }
}
