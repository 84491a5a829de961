/*
 * Fills a fighter statistics panel from a FighterEntity and a picture. SetValues reads the
 * fighter's life, action, movement, resistance, dodge and damage figures into the panel's
 * controls, and ToBoost formats signed bonuses. The panel keeps no state of its own, so SetValues
 * can be called again on the same panel to refresh it, which InformationsView does.
 */
using Ixvanex.FightService.Actions;
using System.Windows.Controls;
using System.Windows.Media;
using Ixvanex.Replayer;
using MapOverlay;

namespace Ixvanex.Replayer.Views
{
    public partial class EntityInformations : UserControl
    {
        public EntityInformations()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Negative values keep their own minus sign, while zero and positive values get a plus;
        /// for example, 5 gives "+5", 0 gives "+0" and -3 gives "-3".
        /// </summary>
        private string ToBoost(short value)
        {
            if (value < 0)
            {
                return value.ToString();
            }
            else
            {
                return "+" + value.ToString();
            }
        }

        public void SetValues(FighterEntity entity, ImageSource image)
        {
            var fighter = entity.GetFighter();

            // Life appears both as a bar and as "current / max" text, for example "320 / 500".
            HPbar.Value = entity.GetFighter().LifePoints;
            HPbar.Maximum = entity.GetFighter().MaxLifePoints;
            HPpoint.Text = string.Format("{0} / {1}", entity.GetFighter().LifePoints, entity.GetFighter().MaxLifePoints);
            EntityImage.Source = image;
            // Action and movement points show the current amount over the total from
            // GetTotalActionPoints and GetTotalMovementPoints.
            PA.Text = string.Format("{0} / {1}", entity.GetFighter().ActionPoints, entity.GetFighter().GetTotalActionPoints());
            PM.Text = string.Format("{0} / {1}", entity.GetFighter().MovementPoints, entity.GetFighter().GetTotalMovementPoints());
            Shield.Text = entity.GetFighter().ShieldPoints.ToString();

            ResiNeutralElement.Text = fighter.NeutralElementReduction.ToString();
            // Each element shows its fixed reduction and, separately, its percentage resistance;
            // for example, 15 gives "15 %".
            ResiNeutralElementPercent.Text = string.Format("{0} %", fighter.NeutralElementResistPercent);  

            ResiEarthElement.Text = fighter.EarthElementReduction.ToString();
            ResiEarthElementPercent.Text = string.Format("{0} %", fighter.EarthElementResistPercent);

            ResiFireElement.Text = fighter.FireElementReduction.ToString();
            ResiFireElementPercent.Text = string.Format("{0} %", fighter.FireElementResistPercent);

            ResiWaterElement.Text = fighter.WaterElementReduction.ToString();
            ResiWaterElementPercent.Text = string.Format("{0} %", fighter.WaterElementResistPercent);

            ResiAirElement.Text = fighter.AirElementReduction.ToString();
            ResiAirElementPercent.Text = string.Format("{0} %", fighter.AirElementResistPercent);

            // Dodge chances are shown as plain numbers, while the matching removal values go
            // through ToBoost and carry a sign.
            DodgePA.Text = fighter.DodgePALostProbability.ToString();
            RemovePA.Text = ToBoost(fighter.PALostProbability);

            DodgePM.Text = fighter.DodgePMLostProbability.ToString();
            RemovePM.Text = ToBoost(fighter.PMLostProbability);

            Tackle.Text = fighter.TackleBlock.ToString();
            Evasion.Text = fighter.TackleEvade.ToString();

            CritChance.Text = fighter.CritPercent.ToString();
            CritDamage.Text = fighter.DoCrit.ToString();

            PushResi.Text = fighter.PushDamageFixedResist.ToString();
            ReCri.Text = fighter.CriticalDamageFixedResist.ToString();

            // The element labels take the characteristic tied to each element: Air shows Agility,
            // Fire shows Intelligence, Earth shows Strenght and Water shows Chance.
            Power.Text = ToBoost(fighter.Power);
            Air.Text = ToBoost(fighter.Agility);
            Fire.Text = ToBoost(fighter.Intelligence);
            Earth.Text = ToBoost(fighter.Strenght);
            Water.Text = ToBoost(fighter.Chance);

            Do.Text = ToBoost(fighter.FixedDamage);
            DoDist.Text = ToBoost(fighter.DoFinauxDistance);
            DoMelee.Text = ToBoost(fighter.DoFinauxMelee);
            DoPercent.Text = ToBoost(fighter.DamagePercentMultiplier);
            ResiPercent.Text = ToBoost(fighter.GetPercentResist());
            Heal.Text = ToBoost(fighter.Heal);
            Range.Text = ToBoost(fighter.Range);
            Maitrise.Text = ToBoost(fighter.WeaponPower);
        }
    }
}
