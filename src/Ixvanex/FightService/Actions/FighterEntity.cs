/*
 * A fighter's snapshot at one replay step. FighterEntity carries its identity (Key, Name), its
 * cell and an active flag, and holds a Fighter with its statistics. The Get methods return the
 * properties as they stand and compute nothing, except Fighter.GetPercentResist. That method
 * averages the five element percents with integer division, so 10, 10, 0, 0 and 3 give 23 / 5 = 4.
 */
namespace Ixvanex.FightService.Actions
{
    /// <summary>
    /// A fighter as it stands at one step: who it is, its cell and its statistics.
    /// </summary>
    public class FighterEntity
    {
        /// <summary>
        /// The identity that stays the same from step to step: MainVM merges the fighters of all
        /// steps by this value, and the key-carrying actions name fighters with a double of the
        /// same type.
        /// </summary>
        public double Key { get; set; }
        public string Name { get; set; } = string.Empty;
        public short Cell { get; set; }
        public bool Active { get; set; } = true;
        /// <summary>
        /// Starts as a Fighter with every value zero, so an entity read without statistics has
        /// zeroed stats rather than none.
        /// </summary>
        public Fighter Stats { get; set; } = new();

        public string GetName() => Name;

        public bool IsActive() => Active;

        public Fighter GetFighter() => Stats;
    }

    /// <summary>
    /// A fighter's statistics at one step.
    /// </summary>
    public class Fighter
    {
        public int LifePoints { get; set; }
        public int MaxLifePoints { get; set; }
        public int ShieldPoints { get; set; }
        public short ActionPoints { get; set; }
        public short MaxActionPoints { get; set; }
        public short MovementPoints { get; set; }
        public short MaxMovementPoints { get; set; }

        /// <summary>
        /// Each of the five elements, in the order of KeyCode, has a fixed Reduction and a
        /// ResistPercent.
        /// </summary>
        public short NeutralElementReduction { get; set; }
        public short NeutralElementResistPercent { get; set; }
        public short EarthElementReduction { get; set; }
        public short EarthElementResistPercent { get; set; }
        public short FireElementReduction { get; set; }
        public short FireElementResistPercent { get; set; }
        public short WaterElementReduction { get; set; }
        public short WaterElementResistPercent { get; set; }
        public short AirElementReduction { get; set; }
        public short AirElementResistPercent { get; set; }

        public short DodgePALostProbability { get; set; }
        public short PALostProbability { get; set; }
        public short DodgePMLostProbability { get; set; }
        public short PMLostProbability { get; set; }
        public short TackleBlock { get; set; }
        public short TackleEvade { get; set; }
        public short CritPercent { get; set; }
        public short DoCrit { get; set; }
        public short PushDamageFixedResist { get; set; }
        public short CriticalDamageFixedResist { get; set; }

        public short Power { get; set; }
        public short Agility { get; set; }
        public short Intelligence { get; set; }
        public short Strenght { get; set; }
        public short Chance { get; set; }
        public short FixedDamage { get; set; }
        public short DoFinauxDistance { get; set; }
        public short DoFinauxMelee { get; set; }
        public short DamagePercentMultiplier { get; set; }
        public short Heal { get; set; }
        public short Range { get; set; }
        public short WeaponPower { get; set; }

        /// <summary>
        /// Returns the maximum, not the remaining ActionPoints; GetTotalMovementPoints below does
        /// the same for movement.
        /// </summary>
        public short GetTotalActionPoints() => MaxActionPoints;

        public short GetTotalMovementPoints() => MaxMovementPoints;

        /// <summary>
        /// The mean of the five element resistances, in percent.
        /// </summary>
        public short GetPercentResist() => (short)((NeutralElementResistPercent + EarthElementResistPercent + FireElementResistPercent + WaterElementResistPercent + AirElementResistPercent) / 5);
    }
}
